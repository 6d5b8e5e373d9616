/*
 * Holds a named filter's selection flag, a transmission value and an array of transmissions, one
 * per color filter. It raises an event only when the selection flag actually changes. Values and
 * the array are stored as given, with no checks.
 */
using System;

namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    public class DensityFilter
    {
        bool _IsSelected;
        public event EventHandler OnSelectionChanged;
        public string Name { get; private set; }
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Only a real change fires the event, so setting the same value twice notifies
                // listeners once.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    if (OnSelectionChanged != null)
                        OnSelectionChanged(this, EventArgs.Empty);
                }
            }
        }
        double _transmission;
        public double Transmission
        {
            get
            {
                return _transmission;
            }
            set
            {
                _transmission = value;
            }
        }
        double[] _colorFilterTransmissions;
        public double[] ColorFilterTransmissions
        {
            get
            {
                return _colorFilterTransmissions;
            }
            set
            {
                // The array reference itself is kept, so later edits by the caller show up here.
                _colorFilterTransmissions = value;
            }
        }

        public DensityFilter()
        {
        }

        public DensityFilter(string name, bool isselected)
        {
            Name = name;
            // Goes through the property, but no handler can be attached during construction, so
            // nothing is notified.
            IsSelected = isselected;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
