using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Runtime.Serialization;
using Unison = Solrovia.Unison;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Base class for all entities in Unison.
	/// </summary>
	[DataContract]
	public abstract class WelnetecEntity : ContextEntity
	{
		#region ToString
		public override string ToString()
		{
			// Named entities show their name; all others use the base text.
			if (this is INamedObject)
			{
				return ((INamedObject)this).Name;
			}

			return base.ToString();
		}
		#endregion

		#region Copy support
		/// <summary>
		/// Calls Clone with false; what that flag controls is set by Clone.
		/// </summary>
		public IContextEntity CopyEntity()
		{
			return this.Clone(false);
		}
		#endregion

		/// <summary>
		/// Tag member, can be used by whatever to store a reference to another object.
		/// </summary>
		/// <remarks>
		/// Initialize any value on this ojbect yourself when working with cached call backs.
		/// </remarks>
		public object EntityTag { get; set; }

		/// <summary>
		/// Hides the base Context; the cast throws if the entity belongs to a context of another
		/// type.
		/// </summary>
		public new WELNETEC4Main Context => (WELNETEC4Main)base.Context;

		public WELNETEC4Main MainDB => this.Context;
	}

	/// <summary>
	/// Method call response data
	/// </summary>
	public class MethodCallResponseData
	{
		/// <summary>
		/// Pk of the method call.
		/// </summary>
		public int MethodCallPK { get; set; }

		/// <summary>
		/// The status of the method call.
		/// </summary>
		public Unison.Abstractions.Enums.MethodResponseStatus Status { get; set; }

		/// <summary>
		/// The message of the method call.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// The cookie of the method call.
		/// </summary>
		public string Cookie { get; set; }
	}
}
