// Stand-in for MonoMac.Foundation (MonoMac runs only on macOS): the members this layer calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace MonoMac.Foundation
{
	public class NSObject : IDisposable
	{
		public virtual void Dispose()
		{
		}
	}

	public class NSString : NSObject
	{
		readonly string _value;

		NSString(string value)
		{
			_value = value;
		}

		public static explicit operator NSString(string value)
		{
			return new NSString(value);
		}

		public override string ToString()
		{
			return _value;
		}
	}

	public class NSMutableSet : NSObject
	{
		/// <summary>
		/// Members compare by their ToString text here, whereas a real NSSet compares with isEqual:
		/// and hash.
		/// </summary>
		readonly HashSet<string> _members = new HashSet<string>();

		public void Add(NSObject obj)
		{
			_members.Add(obj.ToString());
		}

		public bool Contains(object obj)
		{
			return _members.Contains(obj.ToString());
		}
	}

	public class NSAutoreleasePool : NSObject
	{
	}

	public class NSUrl : NSObject
	{
		public string Path { get; private set; }

		public static NSUrl FromFilename(string path)
		{
			return new NSUrl { Path = path };
		}
	}

	public class NSData : NSObject
	{
		internal readonly MemoryStream Bytes = new MemoryStream();

		public Stream AsStream()
		{
			return new MemoryStream(Bytes.ToArray(), false);
		}
	}

	public class NSMutableData : NSData
	{
	}

	public class NSRunLoop : NSObject
	{
		public static readonly NSRunLoop Main = new NSRunLoop();
	}
}
