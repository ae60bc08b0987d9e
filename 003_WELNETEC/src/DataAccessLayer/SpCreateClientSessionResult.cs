using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Result row of the create-client-session stored procedure; all setters are private, so the
	/// fields are filled by the data contract serializer or by code that writes the private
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
			private set { _name = value; }
		}

		[DataMember]
		public int OperatorGroupPK
		{
			get { return _operatorGroupPK; }
			private set { _operatorGroupPK = value; }
		}

		[DataMember]
		public int OperatorPK
		{
			get { return _operatorPK; }
			private set { _operatorPK = value; }
		}

		[DataMember]
		public string Password
		{
			get { return _password; }
			private set { _password = value; }
		}

		[DataMember]
		public CreateClientSessionResult Result
		{
			get { return _result; }
			private set { _result = value; }
		}

		[DataMember]
		public int SubscriberPK
		{
			get { return _subscriberPK; }
			private set { _subscriberPK = value; }
		}
	}
}
