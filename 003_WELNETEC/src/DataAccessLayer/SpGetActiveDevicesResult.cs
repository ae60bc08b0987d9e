/*
 * Data-contract row carrying a device key, its device-type key and a root-node key; all setters
 * are private, so values arrive only through serialization or the class itself.
 */
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class SpGetActiveDevicesResult
	{
		private int _devicePK;
		private int _deviceTypePK;
		private int _rootNodePK;

		[DataMember]
		public int DevicePK
		{
			get { return _devicePK; }
			private set { _devicePK = value; }
		}

		[DataMember]
		public int DeviceTypePK
		{
			get { return _deviceTypePK; }
			private set { _deviceTypePK = value; }
		}

		[DataMember]
		public int RootNodePK
		{
			get { return _rootNodePK; }
			private set { _rootNodePK = value; }
		}
	}
}
