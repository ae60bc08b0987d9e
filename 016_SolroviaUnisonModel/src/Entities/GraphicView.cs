/*
 * Maps a GraphicView row, plus a minimal holder for a view's binary payload. A view can sit under
 * a parent view, a folder and a segmentation profile, and it exposes read-only name properties
 * that look through those navigations. Several properties are NotMapped, so they exist only in
 * memory and must be filled by whatever loads the view. XmlData and ScreenShot are also hidden
 * from JSON, while BinData and CompositeVersion are still serialized.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    using Newtonsoft.Json;

    [Table("GraphicView")]
    public class GraphicView : IKey, IMarkDeleted, IVersionable, ICompositeVersionable
    {
        public GraphicView()
        {
            GraphicObjects = new HashSet<GraphicObject>();
            GraphicViews = new HashSet<GraphicView>();
            GraphicViewPropertyDatas = new HashSet<GraphicViewPropertyData>();
            Nodes = new HashSet<Node>();
        }

		[Key]
		[Column("pk")]
		public int Pk { get; set; }

		[Required]
		[StringLength(512)]
		public string Name { get; set; }

		[NotMapped]
		[JsonIgnore]
		public string XmlData { get; set; }

		[NotMapped]
		[JsonIgnore]
		public byte[] ScreenShot { get; set; }

		[Required]
		[StringLength(128)]
		public string TreePath { get; set; }

        [NotMapped]
        public byte[] BinData { get; set; }

        public bool IsTemplate { get; set; }

		[Column("Parent_fk")]
		public int? ParentFk { get; set; }

        /// <summary>
        /// Returns null when InternalParentGraphicView is null, either because the view has no
        /// parent or because the navigation was not loaded; otherwise it returns the parent's Name.
        /// FolderName and SegmentationProfileName follow the same pattern.
        /// </summary>
        public string ParentGraphicViewName
        {
            get
            {
                return InternalParentGraphicView == null ? null : InternalParentGraphicView.Name;
            }
        }

		protected internal virtual GraphicView InternalParentGraphicView { get; set; }

		[Column("Folder_fk")]
		public int? FolderFk { get; set; }

        public string FolderName
        {
            get
            {
                return this.Folder == null ? null : this.Folder.Name;
            }
        }

        public virtual Folder Folder { get; set; }

		[Column("SegmentationProfile_fk")]
		public int? SegmentationProfileFk { get; set; }

		protected internal virtual SegmentationProfile SegmentationProfile { get; set; }

        public string SegmentationProfileName
        {
            get
            {
                return this.SegmentationProfile == null ? null : this.SegmentationProfile.Name;
            }
        }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public long CreateVersion { get; internal set; }

		[Column("sqlversion", TypeName = "timestamp"), MaxLength(8), Timestamp]
		public byte[] SqlVersion { get; internal set; }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public DateTime ChangeDate { get; set; }

		public long ChangeFlags { get; internal set; }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public long Version { get; internal set; }

		public bool IsDeleted { get; set; }

        public virtual ICollection<GraphicObject> GraphicObjects { get; set; }

        protected internal virtual ICollection<GraphicView> GraphicViews { get; set; }

        public virtual ICollection<Node> Nodes { get; set; }

        public virtual ICollection<GraphicViewPropertyData> GraphicViewPropertyDatas { get; set; }

        /// <summary>
        /// This value is not stored in the table, so it lives only as long as the object and must
        /// be assigned by the caller after loading.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }
    }


	/// <summary>
	/// Carries only a key and a byte array, and has no table or column attributes of its own.
	/// </summary>
	public class GraphicViewBinData : IKey
	{
		public GraphicViewBinData()
        {
		}

		public int Pk { get; set; }

		public byte[] BinData { get; set; }
	}
}
