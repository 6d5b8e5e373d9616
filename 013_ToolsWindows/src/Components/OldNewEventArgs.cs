/*
 * Carries the old and new values of a change to handlers. Values are set in the constructor.
 */
using System;

namespace Tools.Windows.Components {
    public class OldNewEventArgs<T> : EventArgs {
        private T m_oldValue;
        private T m_newValue;

        public OldNewEventArgs(T oldValue, T newValue) {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue {
            get { return m_oldValue; }
            // Only this class and derived types can change the value.
            protected set { m_oldValue = value; }
        }

        public T NewValue {
            get { return m_newValue; }
            protected set { m_newValue = value; }
        }
    }
}
