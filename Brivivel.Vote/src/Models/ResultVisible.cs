/*
 * Enumerates the result-visibility choices stored on a vote, with values 0 and 1 fixed explicitly
 * and Display names used as form labels.
 */
using System.ComponentModel.DataAnnotations;
namespace Brivivel.Vote.Models
{
    public enum ResultVisible
    { 
        /// <summary>
        ///投票人可见
        /// </summary>
        [Display(Name="投票人可见")]
        Voters = 0,
        /// <summary>
        /// 仅发出人可见
        /// </summary>
         [Display(Name = "仅发出人可见")]
        OnlyCreater = 1
    }
 
}
