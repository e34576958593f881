/*
 * Filter criteria for listing custom fields, narrowing by parent type and parent id on top of the
 * inherited FilterCriteria.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;

namespace Bralario.Models
{
    public class CustomFieldFilterCriteria : FilterCriteria
    {
        public CustomFieldFilterCriteria()
        {
            // The list starts with an "All" entry that has id 0 and is preselected, so an unset
            // filter maps to 0; the other entries use the CustomFieldParentType values cast to
            // int, with localised labels.
            ParentTypeList = new List<ListItemIdDescription>
                              {
                                  new ListItemIdDescription(0, "All") { Selected = true },
                                  new ListItemIdDescription((int) CustomFieldParentType.Contact, Strings.Contact),
                                  new ListItemIdDescription((int) CustomFieldParentType.Personnel, Strings.Personnel),
                                  new ListItemIdDescription((int) CustomFieldParentType.Project, Strings.Project),
                                  new ListItemIdDescription((int) CustomFieldParentType.Staff, Strings.Staff),
                                  new ListItemIdDescription((int) CustomFieldParentType.StaffPrivate, Strings.StaffPrivate),
                                  new ListItemIdDescription((int) CustomFieldParentType.Stage, Strings.Stage)
                              };
        }

        private int? _parentTypeId = null;
        private int? _parentId = null;

        public List<ListItemIdDescription> ParentTypeList { get; set; }

        public int? ParentTypeId
        {
            get { return _parentTypeId; }
            set { _parentTypeId = value; }
        }

        public int? ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        /// <summary>
        /// Treats null and 0 alike for both ids, so ParentTypeId 0 from the "All" entry with
        /// ParentId null still counts as default; any non-zero id returns false before the base
        /// checks run.
        /// </summary>
        public override bool IsDefault()
        {
            if (_parentTypeId.GetValueOrDefault(0) != 0) return false;
            if (_parentId.GetValueOrDefault(0) != 0) return false;

            return base.IsDefault();
        }

        public bool HasHrAddon { get; set; }
    }
}
