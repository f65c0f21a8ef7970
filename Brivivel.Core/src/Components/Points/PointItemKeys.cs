/*
 * A singleton holder for point item keys; it declares only the shared instance and a private
 * constructor.
 */
namespace Brivivel.Core.Components.Points
{
    public class PointItemKeys
    {
        static PointItemKeys _instance = new PointItemKeys();
        public static PointItemKeys Instance()
        {
            return _instance;
        }

        private PointItemKeys() { }

    }
}
