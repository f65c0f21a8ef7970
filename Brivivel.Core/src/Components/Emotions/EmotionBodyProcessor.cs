/*
 * Runs a text body through the emotion service's EmoticonTransforms and returns the result;
 * emotionService must be assigned first.
 */
namespace Brivivel.Core.Components.Emotions
{
    public class EmotionBodyProcessor
    {
        public EmotionService emotionService
        {
            get;
            set;
        }

        public string Process(string body)
        {
            body = emotionService.EmoticonTransforms(body);
            return body;
        }
    }
}
