namespace Solrovia.Unison.Driver.Node.Modifier
{
	/// <summary>
	/// Editable node details that the deferred detail setters of a modifier are replayed onto.
	/// </summary>
	internal class NodeDetails : IEditableUnisonNodeDetail
	{
		public int DeviceFk { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }
		public string DesignerGroup { get; set; }
		public UnisonNodeInstanceFlags NodeFlags { get; set; }
	}
}
