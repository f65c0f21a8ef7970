using Brivivel.Environment;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Gives new entity ids; <see cref="Next"/> uses the generator registered in the container
    /// (<see cref="DateTimeIdGenerator"/>).
    /// </summary>
    public abstract class IdGenerator
    {
        /// <summary>
        /// 获取下一个Id
        /// </summary>
        public static long Next()
        {
            return DIContainer.Resolve<IdGenerator>().NextLong();
        }

        /// <summary>
        /// 生成下一个Id
        /// </summary>
        protected abstract long NextLong();
    }
}
