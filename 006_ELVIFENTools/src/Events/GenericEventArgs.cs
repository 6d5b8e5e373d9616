using System;

namespace ELVIFEN.Tools.Events
{
    /// <summary>
    /// This class can be instantiated with a specific type
    /// to let the user create event handlers providing a specific
    /// object as parameter.
    ///
    /// Define an event handler:
    ///
    /// private void OnMyEvent(object o, GenericEventArgs<MyClass> e)
    /// {
    ///     e.Value.MyClassMethod();
    /// }
    ///
    /// Use the event handler:
    /// var myClassObj = new MyClass();
    /// myClassObj.MyEvent += OnMyEvent;
    /// </summary>
    /// <typeparam name="T">Specific type of the object to provide</typeparam>
    public class GenericEventArgs<T> : EventArgs
    {
        /// <summary>
        /// The value is not checked, so it may be null or the default of T.
        /// </summary>
        private T _value;

        /// <summary>
        /// The setter is public, so a handler can replace the value other handlers will see.
        /// </summary>
        public T Value
        {
            get => _value;
            set => _value = value;
        }

        public GenericEventArgs(T value)
        {
            Value = value;
        }
    }
}
