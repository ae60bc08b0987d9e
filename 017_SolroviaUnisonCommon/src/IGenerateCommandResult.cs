namespace Solrovia.Unison.Common
{
	/// <summary>
	/// The IGenerateCommandResult interface.
	/// </summary>
	public interface IGenerateCommandResult
	{
		/// <summary>
		/// Gets or sets the created.
		/// </summary>
		/// <value>The created.</value>
		string Created { get; set; }

		/// <summary>
		/// Gets or sets the modified.
		/// </summary>
		/// <value>The modified.</value>
		string Modified { get; set; }

		/// <summary>
		/// Gets or sets the deleted.
		/// </summary>
		/// <value>The deleted.</value>
		string Deleted { get; set; }

		/// <summary>
		/// Gets or sets the errors.
		/// </summary>
		/// <value>The errors.</value>
		string Errors { get; set; }
	}
}
