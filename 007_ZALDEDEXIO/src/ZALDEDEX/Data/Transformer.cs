using System;
using System.Collections.Generic;
using System.Reflection;

namespace ZALDEDEX.Data
{
    public abstract class Transformer<T>
    {
        protected readonly Dictionary<Type, MethodInfo> TransformMethods;

        public Transformer()
        {
            this.TransformMethods = new Dictionary<Type, MethodInfo>();
            var methods = this.GetType().GetMethods();
            foreach (var tm in methods)
            {
                var pars = tm.GetParameters();
                if (tm.Name == "Transform" && tm.ReturnType == typeof(T) && pars.Length == 1 )
                    TransformMethods.Add(pars[0].ParameterType, tm);
            }
        }
        public T Get( object obj)
        {
            Type tp = obj.GetType();

            if (!this.TransformMethods.ContainsKey(tp) 
                && tp.IsPrimitive)
            {
                if (TransformMethods.ContainsKey(typeof(int))
                    && (obj is byte || obj is sbyte || obj is uint))
                {
                    tp = typeof(int);
                    obj = Convert.ToInt32(obj);
                }
                else if (TransformMethods.ContainsKey(typeof(double))
                    && obj is float)
                {
                    tp = typeof(double);
                    obj = Convert.ToDouble(obj);
                }
            }
            if (!TransformMethods.ContainsKey(tp))
                throw new ArgumentException($"{this.GetType().Name} can't transform type {obj.GetType()}");
            return (T)TransformMethods[obj.GetType()].Invoke(this, new object[] { obj });

        }

    }
}
