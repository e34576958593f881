/*
 * Builds the default set of dashboard panels for an organisation, overlays a contact's stored
 * panel settings on it, and writes those settings back. GetInitialDashboardPanels produces the
 * baseline list, and its preference strings come from the private Get*Preference helpers. The
 * Apply* methods read stored rows from the unit of work, copy each baseline panel with Clone, and
 * replace position, visibility or preferences where a stored row exists. UpdatePanels,
 * UpdatePreferencePanel and ResetPanels change the stored rows and end with a single SaveChanges
 * each. Preferences are JSON text kept as strings, and GetDefaultPreferences rebuilds the baseline
 * values when a stored row has null preferences.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Data Access Implementation for accessing Dashboard Panel Entity
    /// </summary>
    public class DashboardPanelService : BaseService, IDashboardPanelService
    {
        /// <summary>
        /// Unit of work used to read, create and delete the contact's stored panel rows and to save
        /// them.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Source of the organisation configuration; its ResetGettingStartedWizard flag decides
        /// whether the first panel is added.
        /// </summary>
        private IConfigurationService _configurationService;

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="db"></param>
        /// <param name="currentUser"></param>
        public DashboardPanelService(IDatabaseUnitOfWork db, IConfigurationService configurationService, ICurrentUser currentUser) : base(currentUser)
        {
            _db = db;
            _configurationService = configurationService;
        }

        /// <summary>
        /// Get the initial list of Dashboard Panels for the Organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="securityMatrix"></param>
        /// <returns></returns>
        public IEnumerable<DashboardPanel> GetInitialDashboardPanels(long organisationId, SecurityMatrix securityMatrix)
        {
            // Running counter handed out with position++, so panels get consecutive positions in
            // the order they are added, starting at 0.
            int position = 0;
            var initialDashboardPanels = new List<DashboardPanel>();
            // All four preference strings are computed before branching. The customer and connect
            // strings are used only in the organisationId 1 branch, and the security and win/loss
            // strings only in the other branch.
            var projectSecurityPreference = GetSecurityPreference(securityMatrix);
            var customerPreference = GetCustomerPreference(organisationId);
            var connectPreference = GetConnectPreference(organisationId);
            var winLossPreference = GetWinLossPreference(securityMatrix);
            // The configuration is read per organisation, and its flag is the only input here that
            // comes from stored settings rather than from the arguments.
            var configuration = _configurationService.GetByOrganisationId(organisationId);

            // When the flag is set, panel type 1 takes position 0 and every later panel shifts up
            // by one. For any organisation other than 1, the flag gives 18 panels at positions 0
            // to 17, with type 26 last at 17. Without the flag there are 17 panels at positions 0
            // to 16.
            if (configuration.ResetGettingStartedWizard)
            {
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 1
                });
            }

            // Organisation 1 gets a separate set of panel types, 18 to 25, instead of 2 to 17 and
            // 26. With the wizard flag set, that is nine panels at positions 0 to 8.
            if (organisationId == 1)
            {
                //Special Practice Dashboard
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 18,
                    Preferences = customerPreference
                });
                // Types 19 to 24 start with an empty preference string.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 19,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 20,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 21,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 22,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 23,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 24,
                    Preferences = ""
                });
                // Last panel of this branch; its preference comes from GetConnectPreference, which
                // selects the "active" chart type for organisation 1.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 25,
                    Preferences = connectPreference
                });
            }
            else
            {
                //Special Customer Dashboard
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 2,
                    Preferences = "{ \"task\": \"allTasks\" }"
                });
                
                // Types 3, 4, 9, 10, 12, 13, 14, 16 and 17 start with empty preferences, which is
                // also what GetDefaultPreferences returns for them.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 3,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 4,
                    Preferences = ""
                });
                // Types 5, 6 and 7 share one string: project "all" for a DirectorOrAbove matrix,
                // otherwise "mine".
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 5,
                    Preferences = projectSecurityPreference
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 6,
                    Preferences = projectSecurityPreference
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 7,
                    Preferences = projectSecurityPreference
                });

                // Types 8 and 11 use a fixed "mine" project filter whatever the security matrix
                // says.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 8,
                    Preferences = "{ \"project\": \"mine\" }"
                });

                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 9,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 10,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 11,
                    Preferences = "{ \"project\": \"mine\" }"
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 12,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 13,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 14,
                    Preferences = ""
                });
                // Type 15 has fixed staff and period preferences, and GetDefaultPreferences
                // returns the same literal for it.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 15,
                    Preferences = "{ \"staff\": \"mystaff\", \"period\": \"month\" }"
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 16,
                    Preferences = ""
                });
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 17,
                    Preferences = ""
                });

                // Type 26 is the only panel whose preference comes from GetWinLossPreference.
                // GetDefaultPreferences has no case for it, so a stored row with null preferences
                // gets "" for this type.
                initialDashboardPanels.Add(new DashboardPanel()
                {
                    Position = position++,
                    IsVisible = true,
                    DashboardPanelTypeId = 26,
                    Preferences = winLossPreference
                });
            }

            // The list is built fresh on every call, so callers can change it without affecting
            // later calls.
            return initialDashboardPanels;
        }
        
        /// <summary>
        /// Single-panel counterpart of the baseline that supports only type 2, returning it at
        /// position 0 with the same task preference as the full list. Any other type id returns
        /// null.
        /// </summary>
        public DashboardPanel GetInitialDashboardPanel(long organisationId, int dashboardPanelTypeId, SecurityMatrix securityMatrix)
        {
            DashboardPanel initialDashboardPanel = null;

            if (dashboardPanelTypeId == 2)
            {
                initialDashboardPanel = new DashboardPanel()
                {
                    Position = 0,
                    IsVisible = true,
                    DashboardPanelTypeId = 2,
                    Preferences = "{ \"task\": \"allTasks\" }"
                };

            }

            return initialDashboardPanel;
        }


        /// <summary>
        /// Get custom Dashboard Panels for the User
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="initialDashboards"></param>
        /// <param name="securityMatrix"></param>
        /// <returns></returns>
        public IEnumerable<DashboardPanel> ApplyCustomDashboardPanels(long organisationId, long contactId, IEnumerable<DashboardPanel> initialDashboards, SecurityMatrix securityMatrix)
        {
            // GetAll returns the contact's stored rows keyed by DashboardPanelTypeId, which the
            // ContainsKey and indexer calls below rely on.
            var dashboardPanels = _db.DashboardPanel.GetAll(organisationId, contactId);

            // With no stored rows, the baseline sequence itself is returned rather than copies, so
            // callers get back the same objects they passed in.
            if (dashboardPanels == null || dashboardPanels.Any() == false)
            {
                return initialDashboards;
            }

            var result = new List<DashboardPanel>();

            // Output order follows the baseline order. Only the Position values change, and the
            // list is not re-sorted by them.
            foreach (var initialDashboardPanel in initialDashboards)
            {
                // Each panel is copied first so that overlaying stored values never changes the
                // baseline objects.
                var panel = Clone(initialDashboardPanel);
                // Baseline panels without a stored row pass through unchanged, and stored rows
                // whose type is not in the baseline are ignored.
                if (dashboardPanels.ContainsKey(panel.DashboardPanelTypeId))
                {
                    var custom = dashboardPanels[panel.DashboardPanelTypeId];

                    var defaultPreferences = "";
                    // Only null falls back to defaults; a stored empty string is kept as it is.
                    // For example, a stored row for type 5 with null preferences and a
                    // non-director matrix yields { "project": "mine" }.
                    if (custom.Preferences == null)
                    {
                        //Add Default List of preferences if there were none provided
                        defaultPreferences = GetDefaultPreferences(organisationId, panel.DashboardPanelTypeId, securityMatrix);
                    }
                    else
                    {
                        defaultPreferences = custom.Preferences;
                    }

                    // A stored row overrides position and visibility as well as preferences,
                    // unlike in ApplyPreferencesOnly.
                    panel.Position = custom.Position;
                    panel.IsVisible = custom.IsVisible;
                    panel.Preferences = defaultPreferences;
                }
                result.Add(panel);
            }

            return result;
        }

        /// <summary>
        /// Update Preferences Only
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="contactId"></param>
        /// <param name="initialDashboards"></param>
        /// <param name="securityMatrix"></param>
        /// <returns></returns>
        public IEnumerable<DashboardPanel> ApplyPreferencesOnly(long organisationId, long contactId, IEnumerable<DashboardPanel> initialDashboards, SecurityMatrix securityMatrix)
        {
            // Uses the same lookup and null-or-empty shortcut as ApplyCustomDashboardPanels, but
            // overlays only preferences; the baseline Position and IsVisible are kept.
            var dashboardPanels = _db.DashboardPanel.GetAll(organisationId, contactId);

            if (dashboardPanels == null || dashboardPanels.Any() == false)
            {
                return initialDashboards;
            }

            var result = new List<DashboardPanel>();

            foreach (var initialDashboardPanel in initialDashboards)
            {
                var panel = Clone(initialDashboardPanel);
                if (dashboardPanels.ContainsKey(panel.DashboardPanelTypeId))
                {
                    var custom = dashboardPanels[panel.DashboardPanelTypeId];

                    var defaultPreferences = "";
                    // Null stored preferences are replaced with the defaults for the panel type,
                    // while empty strings are kept.
                    if (custom.Preferences == null)
                    {
                        //Add Default List of preferences if there were none provided
                        defaultPreferences = GetDefaultPreferences(organisationId, panel.DashboardPanelTypeId, securityMatrix);
                    }
                    else
                    {
                        defaultPreferences = custom.Preferences;
                    }

                    panel.Preferences = defaultPreferences;
                }
                result.Add(panel);
            }

            return result;
        }


        /// <summary>
        /// Single-panel form that looks up one stored row by type instead of loading all rows.
        /// Unlike the list form, it always returns a copy, even when nothing is stored.
        /// </summary>
        public DashboardPanel ApplyPreferencesOnly(long organisationId, long contactId, DashboardPanel initialDashboard, SecurityMatrix securityMatrix)
        {
            // initialDashboard must be non-null, because its type id is read before any check.
            var custom = _db.DashboardPanel.GetByType(organisationId, contactId, initialDashboard.DashboardPanelTypeId);

            var result = Clone(initialDashboard);

            // Without a stored row, the copy keeps the baseline preferences.
            if (custom != null)
            {
                var defaultPreferences = "";
                if (custom.Preferences == null)
                {
                    //Add Default List of preferences if there were none provided
                    defaultPreferences = GetDefaultPreferences(organisationId, initialDashboard.DashboardPanelTypeId, securityMatrix);
                }
                else
                {
                    defaultPreferences = custom.Preferences;
                }
                result.Preferences = defaultPreferences;
            }

            return result;
        }

        /// <summary>
        /// Copies only the type id, position, visibility and preferences. OrganisationId and
        /// ContactId are not copied, so clones carry neither.
        /// </summary>
        private DashboardPanel Clone(DashboardPanel initialPanel)
        {
            DashboardPanel clonePanel = new DashboardPanel();
            clonePanel.DashboardPanelTypeId = initialPanel.DashboardPanelTypeId;
            clonePanel.Position = initialPanel.Position;
            clonePanel.IsVisible = initialPanel.IsVisible;
            clonePanel.Preferences = initialPanel.Preferences;

            return clonePanel;
        }
        
        /// <summary>
        /// Update the Dashboard Panels for the User
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="contactId"></param>
        /// <param name="updatedPanels"></param>
        public void UpdatePanels(long organisationId, long contactId, IEnumerable<DashboardPanel> updatedPanels)
        {
            // Stored rows are read once, before the loop. A type id that appears twice in
            // updatedPanels and has no stored row is therefore passed to Create twice.
            var dashboardPanels = _db.DashboardPanel.GetAll(organisationId, contactId);
            foreach (var updatedPanel in updatedPanels)
            {
                // A null result from GetAll is treated like having no stored rows, so every panel
                // goes to Create.
                if (dashboardPanels != null && dashboardPanels.ContainsKey(updatedPanel.DashboardPanelTypeId))
                {
                    // Existing rows are edited in place on the objects GetAll returned, with no
                    // separate update call before SaveChanges.
                    var dashboardPanel = dashboardPanels[updatedPanel.DashboardPanelTypeId];
                    dashboardPanel.Position = updatedPanel.Position;
                    dashboardPanel.IsVisible = updatedPanel.IsVisible;
                    dashboardPanel.Preferences = updatedPanel.Preferences;
                }
                else
                {
                    // New rows take the organisation and contact from the method arguments, not
                    // from updatedPanel.
                    var newPanel = new DashboardPanel
                    {
                        OrganisationId = organisationId,
                        ContactId = contactId,
                        DashboardPanelTypeId = updatedPanel.DashboardPanelTypeId,
                        Position = updatedPanel.Position,
                        IsVisible = updatedPanel.IsVisible,
                        Preferences = updatedPanel.Preferences
                    };

                    _db.DashboardPanel.Create(newPanel);
                }
            }

            // A single save after the loop, so all edits and creations for the call are saved
            // together.
            _db.SaveChanges();
        }

        /// <summary>
        /// Upserts one panel by type, copying position, visibility and preferences onto the stored
        /// row or onto a new row, then saves. Despite the name, it changes more than preferences.
        /// </summary>
        public void UpdatePreferencePanel(long organisationId, long contactId, DashboardPanel updatedPreferencePanel)
        {
            var customPanel = _db.DashboardPanel.GetByType(organisationId, contactId, updatedPreferencePanel.DashboardPanelTypeId);
            if (customPanel != null)
            {
                customPanel.Position = updatedPreferencePanel.Position;
                customPanel.IsVisible = updatedPreferencePanel.IsVisible;
                customPanel.Preferences = updatedPreferencePanel.Preferences;
            }
            else
            {
                var newPanel = new DashboardPanel
                {
                    OrganisationId = organisationId,
                    ContactId = contactId,
                    DashboardPanelTypeId = updatedPreferencePanel.DashboardPanelTypeId,
                    Position = updatedPreferencePanel.Position,
                    IsVisible = updatedPreferencePanel.IsVisible,
                    Preferences = updatedPreferencePanel.Preferences
                };

                _db.DashboardPanel.Create(newPanel);
            }

            _db.SaveChanges();
        }

        /// <summary>
        /// Deletes every stored row for the contact, so later Apply calls return the baseline list
        /// unchanged.
        /// </summary>
        public void ResetPanels(long organisationId, long contactId)
        {
            var dashboardPanels = _db.DashboardPanel.GetAll(organisationId, contactId);

            foreach (var dashboardPanel in dashboardPanels.Values)
            {
                _db.DashboardPanel.Delete(dashboardPanel);
            }

            // All deletes are saved together in one call.
            _db.SaveChanges();
        }

        /// <summary>
        /// Rebuilds the baseline preference for one panel type when a stored row has null
        /// preferences, and types without a case, such as 3 or 26, get "". Types 18 and 25 depend
        /// on the organisation id and types 5 to 7 on the security matrix. Types 2, 8, 11 and 15
        /// are fixed literals that match GetInitialDashboardPanels.
        /// </summary>
        private string GetDefaultPreferences(long organisationId, int dashboardPanelTypeId, SecurityMatrix securityMatrix)
        {
            var defaultPreferences = "";
            switch (dashboardPanelTypeId)
            {
                case 18:
                    defaultPreferences = GetCustomerPreference(organisationId);
                    break;
                case 25:
                    defaultPreferences = GetConnectPreference(organisationId);
                    break;
                case 2:
                    defaultPreferences = "{ \"task\": \"allTasks\" }";
                    break;
                case 5:
                case 6:
                case 7:
                    defaultPreferences = GetSecurityPreference(securityMatrix);
                    break;
                case 15:
                    defaultPreferences = "{ \"staff\": \"mystaff\", \"period\": \"month\" }";
                    break;
                case 11:
                    defaultPreferences = "{ \"project\": \"mine\" }";
                    break;
                case 8:
                    defaultPreferences = "{ \"project\": \"mine\" }";
                    break;
            }

            return defaultPreferences;
        }

        /// <summary>
        /// Used for types 5, 6 and 7 both in the baseline and in GetDefaultPreferences, so stored
        /// nulls resolve to the same value the baseline would give.
        /// </summary>
        private string GetSecurityPreference(SecurityMatrix securityMatrix)
        {
            var preference = "";
            if (securityMatrix.DirectorOrAbove)
            {
                preference = "{ \"project\": \"all\" }";
            }
            else
            {
                preference = "{ \"project\": \"mine\" }";
            }

            return preference;
        }

        /// <summary>
        /// Organisation 1 gets chartType "active" and every other organisation gets "all";
        /// customerType is "all" in both cases.
        /// </summary>
        private string GetCustomerPreference(long organisationId)
        {
            var preference = "";
            if (organisationId == 1)
            {
                preference = "{ \"chartType\":\"active\" , \"customerType\":\"all\"}";
            }
            else
            {
                preference = "{ \"chartType\":\"all\", \"customerType\":\"all\" }";
            }

            return preference;
        }
        /// <summary>
        /// Same split as GetCustomerPreference, with a connectType key instead of customerType.
        /// </summary>
        private string GetConnectPreference(long organisationId)
        {
            var preference = "";
            if (organisationId == 1)
            {
                preference = "{ \"chartType\":\"active\" , \"connectType\":\"all\"}";
            }
            else
            {
                preference = "{ \"chartType\":\"all\", \"connectType\":\"all\" }";
            }

            return preference;
        }

        /// <summary>
        /// Like GetSecurityPreference, but adds a fixed "view" value of "#". Only the baseline uses
        /// it, not GetDefaultPreferences.
        /// </summary>
        private string GetWinLossPreference(SecurityMatrix securityMatrix)
        {
            var preference = "";
            if (securityMatrix.DirectorOrAbove)
            {
                preference = "{ \"project\": \"all\", \"view\": \"#\" }";
            }
            else
            {
                preference = "{ \"project\": \"mine\", \"view\": \"#\" }";
            }

            return preference;
        }
    }
}
