/*
 * Filter criteria for communication lists that keep each dropdown's Selected flags in step with
 * the chosen filter value. Assigning either a value or its option list reruns the matching update,
 * so the two can be set in either order. ActiveOptions comes from the base class and is refreshed
 * only when ActiveId is assigned. IsDefault checks the communication-specific filters before
 * deferring to the base check.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class CommunicationsCriteria : FilterCriteria
    {
        public long? CommunicationCategoryId
        {
            get { return _communicationCategoryId; }
            set
            {
                _communicationCategoryId = value;
                updateCommunicationTypeCategoryId();
            }
        }
        private long? _communicationCategoryId = null;

        public string CommunicationDirectionId
        {
            get { return _communicationDirectionId; }
            set
            {
                _communicationDirectionId = value;
                updateSelectedTypeOption();
            }
        }
        private string _communicationDirectionId = null;

        public string CommunicationSender
        {
            get { return _communicationSender; }
            set
            {
                _communicationSender = value;
            }
        }
        private string _communicationSender = null;

        public string CommunicationResponder
        {
            get { return _communicationResponder; }
            set
            {
                _communicationResponder = value;
            }
        }
        private string _communicationResponder = null;

        private bool? _isOverdue;
        /// <summary>
        /// The setter matches "true" without regard to case, so "TRUE" sets true, while any other
        /// text, empty or null sets false. The getter returns "True" or "False", or an empty string
        /// before any assignment, because the backing bool? is still null.
        /// </summary>
        public string isOverdue
        {
            get { return _isOverdue.ToString(); }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.ToLower() == "true")
                {
                    _isOverdue = true;
                }
                else
                {
                    _isOverdue = false;
                }
            }
        }

        private List<Infrastructure.Models.ListItemString> typeOptions = null;
        public List<Infrastructure.Models.ListItemString> TypeOptions
        {
            get
            {
                return typeOptions ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                typeOptions = value;
                updateCommunicationTypeCategoryId();
            }
        }

        private List<Infrastructure.Models.ListItemString> communicationDirections = null;
        public List<Infrastructure.Models.ListItemString> CommunicationDirections
        {
            get
            {
                return communicationDirections ?? new List<Infrastructure.Models.ListItemString>();
            }
            set
            {
                communicationDirections = value;
                updateSelectedTypeOption();
            }
        }

        /// <summary>
        /// The option value is compared as text with the direction id, so "07" does not match "7"
        /// here, unlike the numeric comparison used for categories.
        /// </summary>
        private void updateSelectedTypeOption()
        {
            if (communicationDirections != null)
            {
                communicationDirections.ForEach(o =>
                {
                    var oId = Convert.ToString(o.Value);
                    o.Selected = _communicationDirectionId == oId;
                });
            }
        }

        /// <summary>
        /// An option whose Value fails to parse compares as 0, and a null category also counts as
        /// 0. So with no category, a "0" option and any non-numeric option are both selected; with
        /// category 7, only the option "7" is selected.
        /// </summary>
        private void updateCommunicationTypeCategoryId()
        {
            if (typeOptions != null)
            {
                typeOptions.ForEach(o =>
                {
                    long oId = 0;
                    long.TryParse(o.Value, out oId);
                    o.Selected = (_communicationCategoryId ?? 0) == oId;
                });
            }
        }

        private void updateStatusTypeOption()
        {
            if (ActiveOptions != null)
            {
                ActiveOptions.ForEach(o =>
                {
                    var oId = Convert.ToString(o.Value);
                    o.Selected = _activeId == oId;
                });
            }
        }

        private string _activeId = "";

        public string ActiveId
        {
            get
            {
                return _activeId;
            }
            set
            {
                // Null is turned into an empty string, so the status comparison and IsDefault
                // treat unset and empty alike.
                _activeId = value ?? "";
                updateStatusTypeOption();
            }
        }

        /// <summary>
        /// Any non-empty active id, sender, responder or direction, or any nonzero category, makes
        /// the criteria non-default. A category of 0 counts as unset.
        /// </summary>
        public override bool IsDefault()
        {
            if (_activeId != "" && _activeId != null)
                return false;

            if (_communicationSender != "" && _communicationSender != null)
                return false;

            if (_communicationResponder != "" && _communicationResponder != null)
                return false;

            if ((_communicationCategoryId ?? 0) != 0)
                return false;

            if (_communicationDirectionId != "" && _communicationDirectionId != null)
                return false;

            return base.IsDefault();
        }
    }
}
