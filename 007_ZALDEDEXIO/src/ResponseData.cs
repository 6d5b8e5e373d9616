using System;

namespace ZALDEDEX.IO
{
	/// <summary>
	/// Measurement data with time (when getting) and valid flag
	/// </summary>
	public class ResponseData<T> : Response
	{
		public T Data { get; private set; }
		public override object DataObj { get => Data; }
		public virtual void SetData(T data)
		{
			// Every call stamps the time and increments Count, even when the data is unchanged.
			TimeLast = DateTime.Now;
			this.Count++;
			this.Data = data;
		}
	}
}
