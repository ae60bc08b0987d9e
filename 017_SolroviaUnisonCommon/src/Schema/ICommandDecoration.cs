namespace Solrovia.Unison.Common.Schema
{
	using System;
	using System.Drawing;
	using Abstractions.Enums;

	/// <summary>
	/// The ICommandDecoration interface.
	/// </summary>
	public interface ICommandDecoration
	{
		/// <summary>
		/// Gets or sets the name of the command to be displayed in the Schema Designer and Neuron.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets the Command.
		/// </summary>
		/// <value>The command.</value>
		int CommandId { get; set; }

		/// <summary>
		/// Gets or sets the flags.
		/// <see cref="MethodFlags"/>
		/// </summary>
		/// <value>The flags.</value>
		MethodFlags Flags { get; set; }

		/// <summary>
		/// Gets or sets the designer group.
		/// <remarks>Allows driver to group specific command buttons together in Schema Designer.
		/// If no group supplied, it will default to a category named "<c>Commands</c>".</remarks>
		/// </summary>
		/// <value>The designer group.</value>
		string DesignerGroup { get; set; }

		/// <summary>
		/// Gets or sets the property page URL.
		/// <remarks>Handled in Neuron, see Neuron project for exact details.</remarks>
		/// </summary>
		/// <value>The p page URL.</value>
		string PPageUrl { get; set; }

		/// <summary>
		/// Gets or sets the property page result URL.
		/// </summary>
		/// <value>The property page result URL.</value>
		string PPageResultUrl { get; set; }

		/// <summary>
		/// Gets or sets the icon to be displayed in the Schema Designer and Neuron.
		/// </summary>
		/// <value>The icon.</value>
		Bitmap Icon { get; set; }

		/// <summary>
		/// Gets or sets the id of the Exclusive Group which can only have a single command
		/// from the group invoked at any one time. Another command from the same exclusive
		/// group will be blocked until the executing command has completed or timed out. If
		/// the first command times out, the second command will be executed.
		/// <remarks>If Null, this command does not belong to an ExclusiveGroup of commands.</remarks>
		/// </summary>
		/// <value>The exclusive group identifier.</value>
		int? ExclusiveGroupId { get; set; }

		/// <summary>
		/// Gets or sets the time the command may execute,
		/// after which it will be timed out(not available) in Postman like the driver is offline.
		/// </summary>
		/// <value>To live.</value>
		TimeSpan TimeToLive { get; set; }
  }
}
