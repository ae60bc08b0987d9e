namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Read/write version of IUnisonNodeDetail
    /// </summary>
    public interface IEditableUnisonNodeDetail : IUnisonNodeDetail
    {
        /// <summary>
        /// @c Name is the short form name of a node.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// @c Label is a general term applicable to most nodes
        /// that indicates a customer defined abbreviation for an
        /// instance of a device, such as a member of a class
        /// SW2_100 instead of full length descriptions like
        /// "SecureWatch Door 2, Front Door"
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// @c Description is the human readable explainatory note formany
        ///nodes such as devices that are providing a full length name
        ///for use inplaces like alarm description pages and monitor
        ///states.   This is intended to be displayed after a user
        ///takes an action to perform some action or investigation into 
        ///the context of the of the device needing attention (alarm/event/other).
        /// </summary>
        string Description { get; set; }



        /// <summary>
        /// @c DesignerGroup is the grouping this node should be placed in when
        /// it is first pluggedin.   This is a single layer group at this time and should be used to separate
        /// subordinate manger like concepts from areas.
        /// Presently 'User' or 'System' are reserved.
        /// </summary>
        string DesignerGroup { get; set; }

        /// <summary>
        /// @c NodeFlags is a four bit field that is used to track the desinger capabilities
        /// of a given instance of a node.
        /// The flags are meant to indicate the purpose of the usage or intended
        /// behaviour of the UI controls
        /// 0x01 = No Edit - Never Edit this device, neither user or factory editable, but can be removed
        /// 0x02 = No Delete - Implies no-edit - device cannot be removed or edited for system configuration e.g. !not removable! 2600
        /// 0x04 = No Edit Properties Page - Indicates a system hookup, but the end user should be allowed to view and modify the properties page
        /// 0x08 = System Hookup - Hookup (device to area) cannot be removed by end user - but the object itself can
        /// 0x10 = No Edit Name (implies No Edit Label)
        /// 0x20 = No Edit Label
        /// 0x40 = Unused node
        /// 0x80 = No Edit Enabled
        ///
        /// NB Setting this property does not currently have any desigin time validity checking.
        ///    For instance, it is possible to make a device created by a user neither deleteable
        ///    or removable thus they are never able to create a new target system.
        ///NB2 Flags need to be set correctly as a combined value at design and runtime for
        ///    the right ui behaviour to be produced.   Check the spec for whether a flag is
        ///    text or bit based.
        ///NB3 This field is considered abit field and you can chain flags back to back by
        ///    adding the field values to achieve several behaviours at once.   If
        ///    DynamicNode adds the Read/Write controls, you can apply No Name To the value
        ///    by setting 0x21 with the two flag values added together for both effects.
        /// </summary>
        UnisonNodeInstanceFlags NodeFlags { get; set; }
    }
}
