namespace ELVIFEN.Tools.Math.Ranges
{
	/// <summary>
	/// The double twin of FloatRange: a stepped range From..To; Step carries the direction.
	/// </summary>
	public struct DoubleRange
	{
		private readonly double _from;
		private readonly double _step;
		private readonly double _to;

		public DoubleRange(double from, double to, double step) {
			_from = from;
			_to = to;
			_step = step;
		}

		public double From {
			get { return _from; }
		}

		public double To {
			get { return _to; }
		}

		public double Step {
			get { return _step; }
		}

		public double Length {
			get { return System.Math.Abs(To - From); }
		}
	}
}
