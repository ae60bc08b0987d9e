/*
 * Data-contract result holding a subscriber key and a long version number; the private setters
 * leave filling the values to serialization or the class itself.
 */
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class SpCreateSubscriberResult
	{
		private long _lastVersion;
		private int _subscriberPK;

		[DataMember]
		public long LastVersion
		{
			get { return _lastVersion; }
			private set { _lastVersion = value; }
		}

		[DataMember]
		public int SubscriberPK
		{
			get { return _subscriberPK; }
			private set { _subscriberPK = value; }
		}
	}
}
