using System.Reflection;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    public static class CopyHelper
    {
        /// <summary>
        /// Copies every public property that source can read and target can write (same name and
        /// type). References are copied as they are, not cloned.
        /// </summary>
        public static void CopyProperties(object source, object target)
        {
            foreach (PropertyInfo sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo tp = target.GetType().GetProperty(sp.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sp.CanRead && sp.GetIndexParameters().Length == 0 && tp != null && tp.GetSetMethod() != null && tp.PropertyType == sp.PropertyType)
                {
                    tp.SetValue(target, sp.GetValue(source, null), null);
                }
            }
        }
    }
}
