/*
 * Abstract bus adapter whose device addresses are VISAResource objects. Parse reaches it only
 * through its concrete public subclasses. VISAResource wraps a resource name string that ToString
 * returns unchanged.
 */
using System;

namespace ZALDEDEX.IO
{
	//**********************************
	//
	[IsAdapterType]
	public abstract class VISA : AdapterBus<IVISA, VISAResource> , IVISA
	{
		public VISA(Uri uri): base(uri)
		{

		}
	}

	//**********************************
	//
	public class VISAResource : IAddress
	{
#pragma warning disable CS0169
		public object mbs;
#pragma warning restore CS0169
		public readonly string ResourceName;
		public VISAResource(string resourceName) : base() { ResourceName = resourceName; }
		public override string ToString()
		{
			return ResourceName;
		}
	}
}
