using System.Reflection;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// One column of a PocoData: its property and the statements that write it.
    /// </summary>
    public class PocoColumn
    {
        public string Name { get; set; }

        public PropertyInfo Property { get; set; }

        public SqlBehaviorFlags Behavior { get; set; }

        public object GetValue(object poco)
        {
            return Property.GetValue(poco, null);
        }

        public void SetValue(object poco, object value)
        {
            Property.SetValue(poco, PetaPocoDatabase.ConvertValue(value, Property.PropertyType), null);
        }
    }
}
