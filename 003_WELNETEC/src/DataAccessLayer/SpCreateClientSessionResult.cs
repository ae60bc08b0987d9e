using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Result row of the create-client-session stored procedure; all properties are get-only, so
	/// the fields are filled by the data contract serializer or by code that writes the private
	/// fields directly.
	/// </summary>
	[DataContract]
	public class SpCreateClientSessionResult
	{
		private string _name = string.Empty;
		private int _operatorGroupPK;
		private int _operatorPK;
		/// <summary>
		/// The password is kept as a plain string and is written to the data contract along with
		/// the other members.
		/// </summary>
		private string _password = string.Empty;
		private CreateClientSessionResult _result;
		private int _subscriberPK;

		[DataMember]
		public string Name
		{
			get { return _name; }
		}

		[DataMember]
		public int OperatorGroupPK
		{
			get { return _operatorGroupPK; }
		}

		[DataMember]
		public int OperatorPK
		{
			get { return _operatorPK; }
		}

		[DataMember]
		public string Password
		{
			get { return _password; }
		}

		[DataMember]
		public CreateClientSessionResult Result
		{
			get { return _result; }
		}

		[DataMember]
		public int SubscriberPK
		{
			get { return _subscriberPK; }
		}
	}
}
