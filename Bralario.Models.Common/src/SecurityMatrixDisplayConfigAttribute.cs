using System;
namespace Bralario.Models.Common
{
    /// <summary>
    /// A synergy specific attribute used within the SecurityMatrix class. 
    /// It is used to include information about how the property should be displayed on the
    /// Microsite.
    /// This attribute is required on any property being used to store a SecurityMatrix value.
    /// </summary>
    /// <example>
    /// [SecurityMatrixDisplayConfig("OverviewInformation",
    ///                              "SM_OverviewInformation",
    ///                              true,
    ///                              "Overview_Tab_Tooltip",
    ///                              "Overview_Information_Tooltip")]
    /// public bool? Overview_Information { get; set; }
    /// </example>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public sealed class SecurityMatrixDisplayConfigAttribute : Attribute
    {
        /// <summary>
        /// The name of the group that the settings will display under on the Microsite
        /// Example:  "OverviewInformation".
        /// </summary>
        private readonly string groupName;
        /// <summary>
        /// The name of the resx string that will be used as the display
        /// label for the setting on the Microsite.
        /// Example:  "SM_OverviewInformation".
        /// </summary>
        private readonly string displayResxName;
        /// <summary>
        /// Indicates whether this setting is configurable via Admin Microsite
        /// for this site or if a single universal value is enforced.
        /// </summary>
        private readonly bool allowsCustomisation;
        /// <summary>
        /// The nname of the AddOn, this property is related to.
        /// Only show the property, when the Organisation has this AddOn.
        /// </summary>
        private readonly string addOnName;
        /// <summary>
        /// The hyperlink to embedd into the settings grid
        /// </summary>
        private readonly string hyperLink;
        /// <summary>
        /// The hypertext to display being the hyperlink
        /// </summary>
        private readonly string hyperText;
        /// <summary>
        /// The name of the resx string that will be used as the tooltip
        /// for the settings group the property resides on the Microsite.
        /// Example:  "Overview_Tab_Tooltip".
        /// </summary>
        private readonly string toolTipResxName;
        /// <summary>
        /// Creates a new <see cref="SecurityMatrixDisplayConfigAttribute"/> instance.
        /// </summary>
        /// <param name="groupName">The group that the property's configuration should
        /// appear under on the admin site.  For example:  "OverviewInformation".</param>
        /// <param name="displayResxName">The name of the string will display as the label on the
        /// site.  For example:  "SM_OverviewInformation".</param>
        /// <param name="allowsCustomisation">If true, then this property is editable by the specific
        /// site being editing via Microsite.  If false, then this setting is enforced network-wide.</param>
        /// <param name="addOnName">The name of the AddOn, this property is related to.
        /// Only show the property, when the Organisation has this AddOn.</param>
        public SecurityMatrixDisplayConfigAttribute(string groupName,
                                                    string displayResxName,
                                                    bool allowsCustomisation,
                                                    string addOnName = "",
                                                    string hyperLink = "",
                                                    string hyperText = "",
                                                    string toolTipResxName = "")
        {
            // All fields are readonly and set only here, so a configured attribute cannot change
            // after it is built.
            this.groupName = groupName;
            this.displayResxName = displayResxName;
            this.allowsCustomisation = allowsCustomisation;
            // Optional values default to an empty string rather than null, so readers should test
            // for empty to mean "not set".
            this.addOnName = addOnName;
            // A hyperlink and its text are stored separately and neither is required; one may be
            // set while the other is empty.
            this.hyperLink = hyperLink;
            this.hyperText = hyperText;
            // The tooltip applies to the settings group, so properties in the same group may each
            // carry one.
            this.toolTipResxName = toolTipResxName;
        }
        /// <summary>
        /// Gets the group name the property exists on.
        /// </summary>
        public string GroupName
        {
            // Group name is passed through unchecked; properties that share this value appear
            // together under one group.
            get { return groupName; }
        }
        /// <summary>
        /// Gets the name of the resx string used as the display label
        /// for the setting on the Microsite. 
        /// </summary>
        public string DisplayResxName
        {
            // This is a resource key, not display text; the label is looked up from the resx file
            // with this name.
            get { return displayResxName; }
        }
        /// <summary>
        /// Gets whether this the property is an open, customisable property
        /// that is editable per-site, or if it is a network-enforced setting
        /// that can only be edited at the parent organisation level.
        /// </summary>
        public bool AllowsCustomisation
        {
            // When false, the value is enforced across the network and edited only at the parent
            // organisation level.
            get { return allowsCustomisation; }
        }
        /// <summary>
        /// Gets the name of the AddOn, this property is related to.
        /// </summary>
        public string AddOnName
        {
            // Empty means the property is not tied to an add-on; otherwise it shows only when the
            // organisation has that add-on.
            get { return addOnName; }
        }
        /// <summary>
        /// Gets the hyperlink
        /// </summary>
        public string HyperLink
        {
            get { return hyperLink; }
        }
        /// <summary>
        /// Gets the hypertext 
        /// </summary>
        public string HyperText
        {
            get { return hyperText; }
        }
        /// <summary>
        /// Gets the name of the resx string used as the tooltip
        /// for the setting group on the Microsite. 
        /// </summary>
        public string ToolTipResxName
        {
            get { return toolTipResxName; }
        }
    }
}
