/*
 * Keeps each organisation's roles in the practice context: it seeds a starting set, reads roles
 * back as copies, entities, paged lists or pick-list items, and creates, updates and deletes them.
 * Every query is scoped by organisation id except the lookups in Update and Delete, which go by
 * role id alone. Create and Update share one rule: setting a contact default or a staff default
 * clears that flag on the organisation's other roles. Update also hands a dropped default to
 * another active role.
 */
namespace Bralario.Data.Concrete
{
  using System.Collections.Generic;
  using System.Linq;
  using Bralario.Data.Abstract;
  using Bralario.Infrastructure;
  using Bralario.Infrastructure.Abstract;
  using Bralario.Infrastructure.Concrete;
  using Bralario.Infrastructure.Models;
  using Bralario.L10n;
  using Bralario.Models;

  public class RolesRepository : IRolesRepository
  {
    #region Private Fields

    /// <summary>
    /// The shared practice context; every method reads and changes entities through it.
    /// </summary>
    private IPracticeDbContext _context;

    #endregion Private Fields

    #region Public Constructors

    public RolesRepository(IPracticeDbContext context)
    {
      _context = context;
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Seeds the fixed starting roles for a new organisation. Client starts as the contact default
    /// and Consultant as the staff default, while the PortfolioManager and StageManager entries are
    /// staff-only. The entities are only added to the context here; this method does not save them.
    /// </summary>
    public void Onboard(long organisationId, long industryId)
    {
      TraceLogger.LogTrace("OnBoarding - RolesRepository.Onboard - step 1");

      var list = new List<Role>
                    {
                        new Role { Name = Strings.Architect, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.ArchitectInteriorDesign, IsContact = true },
                        new Role { Name = Strings.ArchitectLandscape, IsContact = true },
                        new Role { Name = Strings.Authority, IsContact = true },
                        new Role { Name = Strings.Builder, IsContact = true },
                        new Role { Name = Strings.BuildingDesigner, IsContact = true },
                        new Role { Name = Strings.Client, IsContact = true, IsDefault = true },
                        new Role { Name = Strings.ClientRepresentative, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.Consultant, IsContact = true, IsStaff = true, IsStaffDefault = true },
                        new Role { Name = Strings.Contractor, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.Council, IsContact = true },
                        new Role { Name = Strings.Developer, IsContact = true },
                        new Role { Name = Strings.Engineer, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.EngineerCivil, IsContact = true },
                        new Role { Name = Strings.EngineerElectrical, IsContact = true },
                        new Role { Name = Strings.EngineerEnvironmental, IsContact = true },
                        new Role { Name = Strings.EngineerFire, IsContact = true },
                        new Role { Name = Strings.EngineerGeotechnical, IsContact = true },
                        new Role { Name = Strings.EngineerHydraulic, IsContact = true },
                        new Role { Name = Strings.EngineerMechanical, IsContact = true },
                        new Role { Name = Strings.EngineerStructural, IsContact = true },
                        new Role { Name = Strings.Government, IsContact = true },
                        new Role { Name = Strings.Owner, IsContact = true },
                        new Role { Name = Strings.PortfolioManager, IsContact = false, IsStaff = true  },
                        new Role { Name = Strings.ProjectDirector, IsContact = true, IsStaff = true  },
                        new Role { Name = Strings.ProjectLeader, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.RoleProjectManager, IsContact = true, IsStaff = true  },
                        new Role { Name = Strings.PropertyManager, IsContact = true },
                        new Role { Name = Strings.QAAssessment, IsContact = true, IsStaff = true },
                        new Role { Name = Strings.RealEstateAgent, IsContact = true },
                        new Role { Name = Strings.StageManager, IsContact = false, IsStaff = true },
                        new Role { Name = Strings.Supplier, IsContact = true },
                    };

      // Each seeded role starts active and is tied to the given organisation before it is queued
      // for insert.
      list.ForEach(c =>
      {
        c.IsActive = true;
        c.OrganisationId = organisationId;

        _context.Roles.Add(c);
      });

      TraceLogger.LogTrace("OnBoarding - RolesRepository.Onboard - step 2");
    }

    /// <summary>
    /// Builds a new detached Role from the stored one, so changing the result does not touch the
    /// tracked entity. Returns null when the id is not in that organisation.
    /// </summary>
    public Role GetById(long organisationId, long Id)
    {
      Role entity = _context.Roles.Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
      if (entity != null)
      {
        return new Role
        {
          Id = entity.Id,
          IsActive = entity.IsActive,
          OrganisationId = entity.OrganisationId,
          Name = entity.Name,
          IsDefault = entity.IsDefault,
          IsStaff = entity.IsStaff,
          IsContact = entity.IsContact,
          IsStaffDefault = entity.IsStaffDefault
        };
      }

      return null;
    }

    /// <summary>
    /// Matches the exact name within the organisation and returns a copy in the same way as
    /// GetById.
    /// </summary>
    public Role GetByName(long organisationId, string name)
    {
      Role entity = _context.Roles.Where(i => i.OrganisationId == organisationId && i.Name == name).FirstOrDefault();
      if (entity != null)
      {
        return new Role
        {
          Id = entity.Id,
          IsActive = entity.IsActive,
          IsDefault = entity.IsDefault,
          Name = entity.Name,
          IsStaff = entity.IsStaff,
          IsContact = entity.IsContact,
          IsStaffDefault = entity.IsStaffDefault,
        };
      }

      return null;
    }

    public IPagingList<Role> GetPaged(long organisationId, FilterCriteria criteria)
    {
      var list = _context.Roles.Where(c => c.OrganisationId == organisationId);

      // Search is a substring match on Name; a blank or whitespace search applies no filter.
      if (!string.IsNullOrWhiteSpace(criteria.Search))
      {
        list = list.Where(x => x.Name.Contains(criteria.Search));
      }

      // A null ActiveId counts as Active, so by default only active roles are listed. InActive
      // lists only inactive ones, and any other value keeps both.
      if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
      {
        list = list.Where(x => x.IsActive == true);
      }
      else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
      {
        list = list.Where(x => x.IsActive == false);
      }

      list = list.OrderBy(x => x.Name);

      return list.ToPagingList(criteria, true);
    }

    /// <summary>
    /// Lists every role of the organisation, active or not, in name order, with the long id
    /// narrowed to int for the item value.
    /// </summary>
    public IList<ListItem> GetActiveItems(long organisationId)
    {
      return _context.Roles.Where(c => c.OrganisationId == organisationId).OrderBy(c => c.Name).Select(c => new ListItem
      {
        Value = (int)c.Id,
        Text = c.Name
      }).ToList();
    }

    /// <summary>
    /// Same shape as GetActiveItems but limited to active roles flagged as contacts;
    /// GetActiveStaffItems below does the same for active staff roles.
    /// </summary>
    public IList<ListItem> GetActiveContactItems(long organisationId)
    {
      return _context.Roles.Where(c => c.OrganisationId == organisationId && c.IsActive == true && c.IsContact == true).OrderBy(c => c.Name).Select(c => new ListItem
      {
        Value = (int)c.Id,
        Text = c.Name
      }).ToList();
    }

    /// <summary>
    /// Gets Staff list item.
    /// </summary>
    public IList<ListItem> GetActiveStaffItems(long organisationId)
    {
      return _context.Roles.Where(c => c.OrganisationId == organisationId && c.IsActive == true && c.IsStaff == true).OrderBy(c => c.Name).Select(c => new ListItem
      {
        Value = (int)c.Id,
        Text = c.Name
      }).ToList();
    }

    public IList<Role> GetAll(long organisationId)
    {
      return _context.Roles.Where(c => c.OrganisationId == organisationId).OrderBy(c => c.Name).ToList();
    }

    /// <summary>
    /// True when no other role in the organisation already has this exact name. Pass the role's own
    /// id on edit so it does not clash with itself, or an unused id when creating.
    /// </summary>
    public bool IsUnique(long organisationId, long id, string name)
    {
      var role = _context.Roles.Where(r => r.OrganisationId == organisationId && r.Id != id && r.Name == name).FirstOrDefault();

      if (role == null)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Looks for any contact in the organisation linked to a role with this id; one match is enough
    /// to report the role as in use.
    /// </summary>
    public bool IsUsed(long organisationId, long id)
    {
      var role = _context.Contacts.Where(s => s.OrganisationId == organisationId)
          .Where(s => s.Roles.Any(t => t.Role.Id == id)).FirstOrDefault();

      if (role != null)
      {
        return true;
      }

      return false;
    }

    public Role Update(Role category)
    {
      // The lookup goes by id only; a missing role throws KeyNotFoundException.
      Role role = _context.Roles.SingleOrDefault(x => x.Id == category.Id);
      if (role == null)
      {
        throw new KeyNotFoundException(Strings.RecordNotFound);
      }

      role.Name = category.Name;
      role.IsStaff = category.IsStaff;
      role.IsContact = category.IsContact;

      // The old flags are captured before any change, so the branches below can tell a lost
      // default from a newly gained one.
      var isDefault = role.IsDefault;
      var isStaffDefault = role.IsStaffDefault;

      // Deactivating a role also withdraws both of its defaults, which sends it down the hand-over
      // branches. This writes to the caller's object, which is what gets returned.
      if (!category.IsActive)
      {
        category.IsDefault = false;
        category.IsStaffDefault = false;
      }

      role.IsActive = category.IsActive;

      // When the role loses the contact default, it passes to the first other active contact role by name.
      // If none exists, the organisation is left with no contact default.
      if (category.IsDefault == false && isDefault == true)
      {
        // there needs to be a default so find another
        role.IsDefault = false;

        // Only an active contact role can take over the contact default.
        var other = _context.Roles.Where(s => s.OrganisationId == category.OrganisationId && s.IsActive == true && s.IsContact == true && !s.Id.Equals(category.Id))
            .OrderBy(t => t.Name)
            .FirstOrDefault();

        if (other != null)
        {
          other.IsDefault = true;
        }
      }
      else if (category.IsDefault == true && isDefault == false)
      {
        // a new default
        role.IsDefault = true;
        role.IsActive = true;

        // Promoting this role clears IsDefault on the organisation's current defaults; the role
        // was reactivated just above because a default is kept active.
        var defaultList = _context.Roles.Where(n => n.OrganisationId == category.OrganisationId && n.IsDefault == true).ToList();
        foreach (var item in defaultList)
        {
          item.IsDefault = false;
        }
      }

      if (category.IsStaffDefault == false && isStaffDefault == true)
      {
        // there needs to be a default so find another
        role.IsStaffDefault = false;

        // Same hand-over as for the contact default, but the successor must be an active staff
        // role, and with none the organisation keeps no staff default. For example, deactivating
        // the staff default passes it to the alphabetically first other active staff role.
        var other = _context.Roles.Where(s => s.OrganisationId == category.OrganisationId && s.IsActive == true && s.IsStaff == true && !s.Id.Equals(category.Id))
            .OrderBy(t => t.Name)
            .FirstOrDefault();

        if (other != null)
        {
          other.IsStaffDefault = true;
        }
      }
      else if (category.IsStaffDefault == true && isStaffDefault == false)
      {
        // a new default
        role.IsStaffDefault = true;
        role.IsActive = true;

        // Clears the staff default on its current holders so this role becomes the organisation's
        // staff default.
        var defaultList = _context.Roles.Where(n => n.OrganisationId == category.OrganisationId && n.IsStaffDefault == true).ToList();
        foreach (var item in defaultList)
        {
          item.IsStaffDefault = false;
        }
      }

      // Returns the input object, not the tracked entity, so its default flags show the request or
      // the forced false values, not the hand-over done above.
      return category;
    }

    public Role Create(Role category)
    {
      // Existing defaults are cleared before the add so the new role becomes the one flagged
      // default.
      if (category.IsDefault)
      {
        var defaultList = _context.Roles.Where(n => n.OrganisationId == category.OrganisationId && n.IsDefault == true).ToList();
        foreach (var item in defaultList)
        {
          item.IsDefault = false;
        }
      }

      if (category.IsStaffDefault)
      {
        var defaultList = _context.Roles.Where(r => r.OrganisationId == category.OrganisationId && r.IsStaffDefault == true).ToList();
        foreach (var item in defaultList)
        {
          item.IsStaffDefault = false;
        }
      }

      // Queued for insert with whatever IsActive and OrganisationId the caller set.
      return _context.Roles.Add(category);
    }

    /// <summary>
    /// Removes by id alone and does nothing when no role matches.
    /// </summary>
    public void Delete(long Id)
    {
      Role category = _context.Roles.SingleOrDefault(x => x.Id == Id);
      if (category != null)
      {
        _context.Roles.Remove(category);
      }
    }

    /// <summary>
    /// Check whether this is the last active Role.
    /// </summary>
    public bool IsLastActive(long organisationId, long id)
    {
      // True when no other active role exists in the organisation, whether or not the given role
      // is itself active.
      var Role = _context.Roles.Where(r => r.OrganisationId == organisationId && !r.Id.Equals(id) && r.IsActive).FirstOrDefault();
      if (Role == null)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the tracked entity rather than a copy, or null when the organisation has no contact
    /// default.
    /// </summary>
    public Role GetContactDefault(long organisationId)
    {
      return _context.Roles.Where(i => i.OrganisationId == organisationId && i.IsDefault == true).FirstOrDefault();
    }

    public Role GetStaffDefault(long organisationId)
    {
      return _context.Roles.Where(i => i.OrganisationId == organisationId && i.IsStaffDefault == true).FirstOrDefault();
    }

    #endregion Public Methods
  }
}
