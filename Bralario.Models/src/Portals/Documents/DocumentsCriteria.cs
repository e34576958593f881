/*
 * Document filter criteria that keep each type option's Selected flag in step with the chosen type
 * id. The TypeId setter and the TypeOptions setter both rerun the same sync, so either can be set
 * first and the flags still match.
 */
using System;
using System.Collections.Generic;

using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models.Portals.Documents
{
    public class DocumentsCriteria : FilterCriteria
    {
        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        long? _typeId = null;

        public long? TypeId
        {
            get
            {
                return _typeId;
            }
            set
            {
                _typeId = value;
                updateSelectedTypeOption();
            }
        }

        List<ListItemString> typeOptions = null;

        /// <summary>
        /// List of type options that can be sent to the client for display.
        /// </summary>
        public List<ListItemString> TypeOptions
        {
            get
            {
                // When no list has been set, each read returns a new empty list and the backing
                // field stays null.
                return typeOptions ?? new List<ListItemString>();
            }
            set
            {
                typeOptions = value;
                updateSelectedTypeOption();
            }
        }

        void updateSelectedTypeOption()
        {
            if (typeOptions != null)
            {
                typeOptions.ForEach(o =>
                {
                    long i = 0;
                    // A Value that does not parse leaves i at 0, so that option is treated like
                    // type 0.
                    Int64.TryParse(o.Value, out i);

                    // A null type id counts as 0: with TypeId 3 and values "0", "3" and "x", only
                    // "3" is selected; with TypeId null, "0" and "x" are selected.
                    o.Selected = (_typeId.GetValueOrDefault(0) == i);
                });
            }
        }

        public override bool IsDefault()
        {
            // A type id of 0 counts as unset, the same as null.
            if (_typeId.GetValueOrDefault(0) != 0)
                return false;

            return base.IsDefault();
        }
    }
}
