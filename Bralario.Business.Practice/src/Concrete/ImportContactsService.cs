/*
 * Imports contacts for an organisation through a staged job, either from an uploaded spreadsheet
 * or from Xero, MYOB and QBO records. Source records are first flattened into a DataTable whose
 * localised columns match the spreadsheet layout, with a WorkflowType column marking the source.
 * Parse reads that code from the first row and picks a parser, which turns rows into
 * ImportContactRow objects and checks them against saved contacts and earlier rows. Users then
 * select, skip and page these rows in job storage. Import saves companies, then individuals, then
 * personnel, committing in chunks, while the organisation record tracks the current job's status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;

using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Excel;
using Bralario.Data.Excel.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Data.Xero_Net.Models;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Business.Practice.Models;
using Bralario.Data.MyobArl.Entities;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using Address = Bralario.Models.Address;

namespace Bralario.Business.Practice.Concrete
{
  public class ImportContactsService : IImportContactsService
  {
    /// <summary>
    /// Batch size shared by three places: Import commits after this many saved rows,
    /// AddTagsToImportedContacts after this many tags, and GetAllContacts reads existing contacts
    /// in pages of this size.
    /// </summary>
    private const int commitChunkSize = 100;
    /// <summary>
    /// Passed with every repository call, so a job's file, parsed rows, results and error workbook
    /// are all stored and read under this job type.
    /// </summary>
    private const string JobType = "IMPORT_CONTACTS";

    /// <summary>
    /// Workflow codes are written into the WorkflowType column of formatted tables and copied onto
    /// each parsed row. Parse reads the first row's code to pick a parser, SkipDuplicateRecord and
    /// SaveConnectImportContactMappings branch on it, and LogImportStatusInAudit records it. A
    /// table with no WorkflowType column, or with any other code, goes to the spreadsheet parser,
    /// and the Excel code is only used as the audit default.
    /// </summary>
    private const int ExcelContactImportWorkflow = 1;
    private const int XeroContactImportWorkflow = 5;
    private const int MyobContactImportWorkflow = 6;
    private const int QboContactImportWorkflow = 7;

    /// <summary>
    /// Job storage for this service: the uploaded file or rows, parsed rows and their skip flags,
    /// paging, statistics, saved results and the error workbook all go through this repository.
    /// </summary>
    private IImportsRepository importContactsRepository;
    private IConnectImportContactMappingsRepository connectImportContactMappingsRepository;
    private IContactStatusRepository contactStatusRepository;
    private IRoleService roleService;
    private ISalutationsRepository salutationRepository;
    private IContactsService contactService;
    private IDatabaseUnitOfWork unitOfWork;
    /// <summary>
    /// Posts follow-up requests (parse, import, contact provisioning) that run separately from the
    /// current call.
    /// </summary>
    private IApiTaskImportsRepository apiTasksRepositoryImports;
    private IUserIdentityService userIdentityService;
    /// <summary>
    /// Holds the import audit table, written once after each import and read by GetPagedAudits.
    /// </summary>
    private ITableUnitOfWork tableUnitOfWork;
    private IExcelWorkbookProxy excelProxy;

    /// <summary>
    /// Maps each property of the Phones model to the localised column that feeds it. FillPhones
    /// sets the properties by reflection, so every key must be an exact property name of Phones;
    /// otherwise GetProperty returns null and the set call throws. The Skype, LinkedIn and Twitter
    /// ids are carried on the same Phones object.
    /// </summary>
    private Dictionary<string, string> phonePropAndColumnMap = new Dictionary<string, string>()
    {
        { "Mobile", Strings.ImportContactColumn_Mobilephone },
        { "Phone", Strings.ImportContactColumn_Phone }, 
        { "Phone2", Strings.ImportContactColumn_Workphone }, 
        { "Phone3", Strings.ImportContactColumn_Otherphone }, 
        { "SkypeName", Strings.ImportContactColumn_SkypeID }, 
        { "LinkedIn", Strings.ImportContactColumn_LinkedInID }, 
        { "Twitter", Strings.ImportContactColumn_TwitterID }
    };

    /// <summary>
    /// Street address group for GetAddress: each key is an Address property set by reflection and
    /// each value is the localised column it is read from. CopyRowToTable writes this address back
    /// out under the Address1 columns.
    /// </summary>
    private Dictionary<string, string> streetAddressPropAndColumnMap = new Dictionary<string, string>()
    {
      { "Address1", Strings.ImportContactColumn_Streetaddressaddress1 }, 
      { "Address2", Strings.ImportContactColumn_StreetaddressAddress2 }, 
      { "Town", Strings.ImportContactColumn_Streetaddresssuburbtown }, 
      { "State", Strings.ImportContactColumn_StreetaddressState }, 
      { "ZipCode", Strings.ImportContactColumn_StreetaddressPostcode }, 
      { "Country", Strings.ImportContactColumn_StreetaddressCountry },
    };

    /// <summary>
    /// Other address group; it fills OtherAddress, which CopyRowToTable writes back under the
    /// Address4 columns.
    /// </summary>
    private Dictionary<string, string> otherAddressPropAndColumnMap = new Dictionary<string, string>()
    {
      { "Address1", Strings.ImportContactColumn_Otheraddressaddress1 }, 
      { "Address2", Strings.ImportContactColumn_OtheraddressAddress2 }, 
      { "Town", Strings.ImportContactColumn_Otheraddresssuburbtown }, 
      { "State", Strings.ImportContactColumn_OtheraddressState }, 
      { "ZipCode", Strings.ImportContactColumn_OtheraddressPostcode }, 
      { "Country", Strings.ImportContactColumn_OtheraddressCountry },
    };

    /// <summary>
    /// Postal address group; it fills PostalAddress, which CopyRowToTable writes back under the
    /// Address3 columns.
    /// </summary>
    private Dictionary<string, string> postalAddressPropAndColumnMap = new Dictionary<string, string>()
    {
      { "Address1", Strings.ImportContactColumn_Postaladdressaddress1 }, 
      { "Address2", Strings.ImportContactColumn_PostaladdressAddress2 }, 
      { "Town", Strings.ImportContactColumn_Postaladdresssuburbtown },  
      { "State", Strings.ImportContactColumn_PostaladdressState }, 
      { "ZipCode", Strings.ImportContactColumn_PostaladdressPostcode },  
      { "Country", Strings.ImportContactColumn_PostaladdressCountry }  
    };
    /// <summary>
    /// Billing address group; it fills BillingAddress, which CopyRowToTable writes back under the
    /// Address2 columns.
    /// </summary>
    private Dictionary<string, string> billingAddressPropAndColumnMap = new Dictionary<string, string>()
    {
      { "Address1", Strings.ImportContactColumn_Billingaddressaddress1 }, 
      { "Address2", Strings.ImportContactColumn_BillingaddressAddress2 }, 
      { "Town", Strings.ImportContactColumn_Billingaddresssuburbtown },  
      { "State", Strings.ImportContactColumn_BillingaddressState }, 
      { "ZipCode", Strings.ImportContactColumn_BillingaddressPostcode },  
      { "Country", Strings.ImportContactColumn_BillingaddressCountry }  
    };

    /// <summary>
    /// Only stores the injected collaborators; nothing is read or loaded until a method runs.
    /// </summary>
    public ImportContactsService(
      IImportsRepository importContactsRepository,
      IConnectImportContactMappingsRepository connectImportContactMappingsRepository,
      IRoleService roleService,
      IContactStatusRepository contactStatusRepository,
      ISalutationsRepository salutationRepository,
      IContactsService contactService,
      IDatabaseUnitOfWork unitOfWork,
      IApiTaskImportsRepository apiTaskRepositoryImport,
      IUserIdentityService userIdentityService,
      ITableUnitOfWork tableUnitOfWork,
      IExcelWorkbookProxy excelProxy)
    {
      this.importContactsRepository = importContactsRepository;
      this.connectImportContactMappingsRepository = connectImportContactMappingsRepository;
      this.roleService = roleService;
      this.contactStatusRepository = contactStatusRepository;
      this.salutationRepository = salutationRepository;
      this.contactService = contactService;
      this.unitOfWork = unitOfWork;
      this.apiTasksRepositoryImports = apiTaskRepositoryImport;
      this.userIdentityService = userIdentityService;
      this.tableUnitOfWork = tableUnitOfWork;
      this.excelProxy = excelProxy;
    }

    /// <summary>
    /// Synchronous path for a table already in memory: rows are parsed here and the job is created
    /// already holding them. A null or empty table is rejected with the localised invalid-input
    /// message before anything is stored.
    /// </summary>
    public string CreateJob(long organisationId, long loggedInUserId, System.Data.DataTable contactsTable)
    {
      if (contactsTable == null || contactsTable.Rows == null || contactsTable.Rows.Count == 0)
      {
        throw new Exception(Strings.InvalidInput);
      }
      List<ImportContactRow> importRows = this.Parse(organisationId, contactsTable);
      string jobId = this.importContactsRepository.CreateJob(JobType, organisationId, loggedInUserId, importRows, null);
      // From here the organisation record points at this job, so GetJobStatus and UpdateJobStatus
      // accept this id and no other.
      SetJobStatusInDb(organisationId, jobId, "UPLOAD_COMPLETE", string.Empty);
      return jobId;
    }

    /// <summary>
    /// Asynchronous path for an uploaded file: the raw bytes are stored with the job, and parsing
    /// happens later in a separate request posted to the Parse endpoint for the same job id.
    /// </summary>
    public string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent)
    {
      string jobId = this.importContactsRepository.CreateJob(JobType, organisationId, loggedInUserId, fileContent);
      var org = unitOfWork.Organisations.GetById(organisationId);
      // Status is saved before the request is posted, so the organisation already points at this
      // job when the parse request runs.
      SetJobStatusInDb(organisationId, jobId, "UPLOAD_COMPLETE", string.Empty);
      this.apiTasksRepositoryImports.Post("/Api/v2/Organisation/" + org.Slug + "/ImportContacts/Parse?jobId=" + jobId, null);
      return jobId;
    }


    /// <summary>
    /// The storage result pairs the connect settings id (Item1) with the stored source records
    /// (Item2). Both go into the formatted table, so every row carries the id that
    /// SaveConnectImportContactMappings later stores.
    /// </summary>
    public System.Data.DataTable FormatQboContactsFromStorage(long organisationId, long loggedInUserId, string jobId)
    {
      var storageResult = importContactsRepository.GetImportAccountingContactsFromStorage<QboContact>(JobType, organisationId, loggedInUserId, jobId);

      return FormatQboContactsToDataTable(storageResult.Item1, storageResult.Item2);
    }

    /// <summary>
    /// Xero counterpart of the QBO method above: same storage call, different record type and
    /// formatter.
    /// </summary>
    public System.Data.DataTable FormatXeroContactsFromStorage(long organisationId, long loggedInUserId, string jobId)
    {
      var storageResult = this.importContactsRepository.GetImportAccountingContactsFromStorage<XeroContact>(JobType, organisationId, loggedInUserId, jobId);

      return FormatXeroContactsToDataTable(storageResult.Item1, storageResult.Item2);
    }

    /// <summary>
    /// MYOB counterpart of the two methods above.
    /// </summary>
    public System.Data.DataTable FormatMyobContactsFromStorage(long organisationId, long loggedInUserId, string jobId)
    {
      var storageResult = this.importContactsRepository.GetImportAccountingContactsFromStorage<MyobContact>(JobType, organisationId, loggedInUserId, jobId);
      return FormatMyobContactsToDataTable(storageResult.Item1, storageResult.Item2);
    }

    /// <summary>
    /// Turns stored QBO customers into import table rows. Records with a parent reference are
    /// children, and all others are roots, which are written first. First-level children become
    /// companies or personnel. Deeper children are kept as rows that parsing later marks as errors.
    /// </summary>
    private System.Data.DataTable FormatQboContactsToDataTable(long connectSettingsId, List<QboContact> qboContacts)
    {
      var table = GetEmptyAccountingContactsConversionDataTable();
      // Column defaults apply to every row made by NewRow, so the helper methods don't need to set
      // workflow or connect settings id themselves.
      table.Columns[Strings.ImportContactColumn_WorkflowType].DefaultValue = QboContactImportWorkflow;
      table.Columns[Strings.ImportContactColumn_ConnectSettingsId].DefaultValue = connectSettingsId;

      // Seperate nested records from qbo contacts that need to be added as company records,
      // since QBO's customer sub level structure is not kept on import
      var childContactsList = qboContacts.Where(r => r.ParentRef.Value != null).ToList();
      // Roots are every record not in the child list, so any record with a null parent value is a
      // root.
      var rootContactsList = qboContacts.Where(i => childContactsList.Contains(i) == false).ToList();
      FormatRootLevelRecords(rootContactsList, ref table);
      var levelOneChilds = childContactsList.Where(r => r.Level == 1).ToList();
      FormatChildRecords(rootContactsList, levelOneChilds, ref table);
      // Sorting happens before the deeper children are appended, so those rows stay at the end of
      // the returned table.
      OrderDataTableRecords(ref table);

      // Error Records
      var nestedContactsErrorList = childContactsList.Where(r => r.Level > 1).ToList();
      FormatNestedContactsErrorRecords(nestedContactsErrorList, ref table);

      return table;
    }

    /// <summary>
    /// Writes one row per child nested deeper than the first level, recording its level. During
    /// parsing, ValidateNestedRecordsLevel sees a level above one and replaces the row's errors
    /// with the only-immediate-sub-level message, so these rows can't be imported. The company name
    /// falls back to the display name when blank.
    /// </summary>
    private void FormatNestedContactsErrorRecords(List<QboContact> errorList, ref System.Data.DataTable table)
    {
      foreach (var errorContact in errorList)
      {
        var row = table.NewRow();
        row[Strings.ImportContactColumn_WorkflowType] = QboContactImportWorkflow;
        row[Strings.ImportContactColumn_RecordNestingLevel] = errorContact.Level;
        row[Strings.ImportContactColumn_CompanyName] = string.IsNullOrWhiteSpace(errorContact.CompanyName) ? errorContact.DisplayName : errorContact.CompanyName;
        row[Strings.ImportContactColumn_PersonTitle] = errorContact.Title;
        row[Strings.ImportContactColumn_PersonFirstname] = errorContact.FirstName;
        row[Strings.ImportContactColumn_PersonLastName] = errorContact.LastName;
        row[Strings.ImportContactColumn_Email1] = errorContact.Email;
        row[Strings.ImportContactColumn_Website] = errorContact.WebSiteAddress.URI;
        table.Rows.Add(row);
      }
    }

    /// <summary>
    /// Handles first-level children. The three checks below are exclusive: the first needs both
    /// names blank, the second a company name plus a first or last name, and the third a blank
    /// company name plus a first or last name. So each child takes at most one branch, though the
    /// second adds two rows.
    /// </summary>
    private void FormatChildRecords(List<QboContact> rootContactsList, List<QboContact> childContactsList, ref System.Data.DataTable table)
    {
      if (childContactsList.Count == 0)
        return;

      foreach (var QboChildContact in childContactsList)
      {
        // Finds the parent among the roots by matching its QBO id to the child's parent reference.
        // Only the third branch below uses it.
        var QboParentContact = rootContactsList.Where(r => r.QboId == QboChildContact.ParentRef.Value).FirstOrDefault();

        // The child is a Sub­Customer that contains transactions 
        // or subaccounts that are to be used as Company record
        if (IsCompanyRecord(QboChildContact))
        {
          AddQboCompany(QboChildContact, ref table);
        }

        // The child is an individual that contains transactions 
        // or subaccounts that are to be used as Personnel record and 
        // parent is a company record
        if (!string.IsNullOrWhiteSpace(QboChildContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboChildContact.FirstName) || !string.IsNullOrWhiteSpace(QboChildContact.LastName)))
        {
          // A child with its own company name becomes its own company plus a personnel row under
          // that name, the same shape as at root level.
          AddQboCompany(QboChildContact, ref table);
          AddQboPerson(QboChildContact, ref table, Strings.Personnel, null);
        }

        // The child is an individual that contains transactions or 
        // subaccounts that are to be used as Personnel record and 
        // parent is a individual record
        if (string.IsNullOrWhiteSpace(QboChildContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboChildContact.FirstName) || !string.IsNullOrWhiteSpace(QboChildContact.LastName)))
        {
          // Both branches make the same call. A named child with no company name becomes personnel
          // under the parent, taking the parent's company name, customer and supplier flags and
          // QBO id. Between them the branches cover every parent shape, because a parent with both
          // names blank counts as a company record.
          if (IsCompanyRecord(QboParentContact) || (!string.IsNullOrWhiteSpace(QboParentContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboParentContact.FirstName) || !string.IsNullOrWhiteSpace(QboParentContact.LastName))))
          {
            // The company name can be taken from the parent which is set up as a Company record by using Sub ↣ Customer details.
            AddQboPerson(QboChildContact, ref table, Strings.Personnel, QboParentContact);
          }
          else if (string.IsNullOrWhiteSpace(QboParentContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboParentContact.FirstName) || !string.IsNullOrWhiteSpace(QboParentContact.LastName)))
          {
            AddQboPerson(QboChildContact, ref table, Strings.Personnel, QboParentContact);
          }
        }
      }
    }

    /// <summary>
    /// Root records: both names blank makes a company, named from DisplayName when CompanyName is
    /// blank. A company name plus a first or last name makes a company and a personnel row for the
    /// person. A name without a company name makes an individual. Together the cases cover every
    /// record.
    /// </summary>
    private void FormatRootLevelRecords(List<QboContact> contactsList, ref System.Data.DataTable table)
    {
      foreach (var QboContact in contactsList)
      {
        // Root Record Is Company
        if (IsCompanyRecord(QboContact))
        {
          AddQboCompany(QboContact, ref table);
          continue;
        }

        // Root Record is Company and that has contained individual(Personnel) - (Contains Company Name)
        if (!string.IsNullOrWhiteSpace(QboContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboContact.FirstName) || !string.IsNullOrWhiteSpace(QboContact.LastName)))
        {
          AddQboCompany(QboContact, ref table);
          AddQboPerson(QboContact, ref table, Strings.Personnel, null);
          continue;
        }

        // Root Record is Individual (with last name)
        if (string.IsNullOrWhiteSpace(QboContact.CompanyName) && (!string.IsNullOrWhiteSpace(QboContact.FirstName) || !string.IsNullOrWhiteSpace(QboContact.LastName)))
        {
          AddQboPerson(QboContact, ref table, Strings.Individual, null);
          continue;
        }
      }
    }

    /// <summary>
    /// Adds a company row unless the table already has a company row with the same name and the
    /// same customer and supplier flags. Example: two records named Acme, both customers and not
    /// suppliers, yield one row; if one of them is a supplier, they yield two.
    /// </summary>
    private void AddQboCompany(QboContact qboContact, ref System.Data.DataTable table)
    {
      var companyName = string.IsNullOrWhiteSpace(qboContact.CompanyName) ? qboContact.DisplayName : qboContact.CompanyName;

      if (table.AsEnumerable().Where((row) => row.Field<string>(Strings.ImportContactColumn_Type) == Strings.Company && row.Field<string>(Strings.ImportContactColumn_CompanyName) == companyName && row.Field<bool>(Strings.ImportContactColumn_IsCustomer) == qboContact.IsCustomer && row.Field<bool>(Strings.ImportContactColumn_IsSupplier) == qboContact.IsSupplier).Count() == 0)
      {
        // Create new company record
        DataRow newRow = table.NewRow();
        newRow[Strings.ImportContactColumn_ExternalId] = qboContact.QboId;
        newRow[Strings.ImportContactColumn_Type] = Strings.Company;
        newRow[Strings.ImportContactColumn_CompanyName] = companyName;
        newRow[Strings.ImportContactColumn_Email1] = qboContact.Email;
        newRow[Strings.ImportContactColumn_Website] = qboContact.WebSiteAddress.URI;
        newRow[Strings.ImportContactColumn_IsCustomer] = qboContact.IsCustomer;
        newRow[Strings.ImportContactColumn_IsSupplier] = qboContact.IsSupplier;
        AssignQboPhones(ref newRow, qboContact);
        AssignQboPostalAddress(ref newRow, qboContact);
        AssignQboStreetAddress(ref newRow, qboContact);
        table.Rows.Add(newRow);
      }
    }

    /// <summary>
    /// If FirstName &amp; LastName are also present, then it contained individual records (assign individuals). If FirstName &amp; LastName are empty, then it’s a company with no individual contact assigned
    /// </summary>
    /// <param name="qboContact"></param>
    /// <returns></returns>
    private bool IsCompanyRecord(QboContact qboContact)
    {
      // The two halves of the condition differ only in whether the company name is blank, so the
      // result is true exactly when first and last names are both blank. Example: company Acme
      // with no names gives true; company Acme with last name Lee gives false.
      var companyRecord = false;

      // If FirstName & LastName are also present, then it contained individual records (assign individuals). If FirstName & LastName  are empty, then it’s a company with no individual contact assigned
      if ((!string.IsNullOrWhiteSpace(qboContact.CompanyName) && string.IsNullOrWhiteSpace(qboContact.FirstName) && string.IsNullOrWhiteSpace(qboContact.LastName)) || (string.IsNullOrWhiteSpace(qboContact.CompanyName) && string.IsNullOrWhiteSpace(qboContact.FirstName) && string.IsNullOrWhiteSpace(qboContact.LastName)))
      {
        companyRecord = true;
      }
      return companyRecord;
    }


    /// <summary>
    /// Builds a personnel or individual row. When a parent is given, the company name, customer and
    /// supplier flags and external id come from the parent, so the person attaches to the parent's
    /// company; otherwise they come from the record itself. Phones and addresses always come from
    /// the person's own record.
    /// </summary>
    private void AddQboPerson(QboContact qboContact, ref System.Data.DataTable table, string personType, QboContact qboParentContact)
    {
      var newRow = table.NewRow();
      var companyName = string.IsNullOrWhiteSpace(qboContact.CompanyName) ? qboContact.DisplayName : qboContact.CompanyName;
      var isCustomer = qboContact.IsCustomer;
      var isSupplier = qboContact.IsSupplier;
      var externalId = qboContact.QboId;
      if (qboParentContact != null)
      {
        companyName = string.IsNullOrWhiteSpace(qboParentContact.CompanyName) ? qboParentContact.DisplayName : qboParentContact.CompanyName;
        isCustomer = qboParentContact.IsCustomer;
        isSupplier = qboParentContact.IsSupplier;
        externalId = qboParentContact.QboId;
      }

      var firstName = qboContact.FirstName;
      var lastName = qboContact.LastName;
      // A first name with no last name is copied into the last name, because ValidateQboContacts
      // requires a last name for individuals and personnel. Example: first Ann and a blank last
      // name give Ann Ann.
      if (!string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
      {
        lastName = firstName; // Make Last Name same as first name
      }

      newRow[Strings.ImportContactColumn_ExternalId] = externalId;
      // Individuals put their own full name in the company column, built from the original names.
      // Example: first Ann and a blank last name give Ann, not Ann Ann.
      newRow[Strings.ImportContactColumn_CompanyName] = personType == Strings.Personnel ? companyName : (qboContact.FirstName + " " + qboContact.LastName).Trim();
      newRow[Strings.ImportContactColumn_PersonTitle] = qboContact.Title;
      newRow[Strings.ImportContactColumn_PersonFirstname] = firstName;
      newRow[Strings.ImportContactColumn_PersonLastName] = lastName;
      newRow[Strings.ImportContactColumn_Email1] = qboContact.Email;
      newRow[Strings.ImportContactColumn_Website] = qboContact.WebSiteAddress.URI;
      newRow[Strings.ImportContactColumn_Type] = personType;
      newRow[Strings.ImportContactColumn_IsCustomer] = isCustomer;
      newRow[Strings.ImportContactColumn_IsSupplier] = isSupplier;
      AssignQboPhones(ref newRow, qboContact);
      AssignQboPostalAddress(ref newRow, qboContact);
      AssignQboStreetAddress(ref newRow, qboContact);
      table.Rows.Add(newRow);
    }

    /// <summary>
    /// QBO's ship address fills the street columns and its bill address fills the postal columns;
    /// the billing and other columns stay empty for QBO rows.
    /// </summary>
    private void AssignQboStreetAddress(ref DataRow dr, QboContact qboContact)
    {
      dr[Strings.ImportContactColumn_Streetaddressaddress1] = qboContact.ShipAddr.AddressLine1;
      dr[Strings.ImportContactColumn_StreetaddressAddress2] = qboContact.ShipAddr.AddressLine2;
      dr[Strings.ImportContactColumn_Streetaddresssuburbtown] = qboContact.ShipAddr.City;
      dr[Strings.ImportContactColumn_StreetaddressState] = qboContact.ShipAddr.CountrySubDivisionCode;
      dr[Strings.ImportContactColumn_StreetaddressPostcode] = qboContact.ShipAddr.PostalCode;
      dr[Strings.ImportContactColumn_StreetaddressCountry] = qboContact.ShipAddr.Country;
    }

    private void AssignQboPostalAddress(ref DataRow dr, QboContact qboContact)
    {
      dr[Strings.ImportContactColumn_Postaladdressaddress1] = qboContact.BillAddr.AddressLine1;
      dr[Strings.ImportContactColumn_PostaladdressAddress2] = qboContact.BillAddr.AddressLine2;
      dr[Strings.ImportContactColumn_Postaladdresssuburbtown] = qboContact.BillAddr.City;
      dr[Strings.ImportContactColumn_PostaladdressState] = qboContact.BillAddr.CountrySubDivisionCode;
      dr[Strings.ImportContactColumn_PostaladdressPostcode] = qboContact.BillAddr.PostalCode;
      dr[Strings.ImportContactColumn_PostaladdressCountry] = qboContact.BillAddr.Country;
    }
    private void AssignQboPhones(ref DataRow dr, QboContact qboContact)
    {
      dr[Strings.ImportContactColumn_Phone] = qboContact.Phone;
      dr[Strings.ImportContactColumn_Mobilephone] = qboContact.Mobile;
      // The QBO fax number goes into the work phone column, because the table has no separate fax
      // column.
      dr[Strings.ImportContactColumn_Workphone] = qboContact.Fax;
      dr[Strings.ImportContactColumn_Otherphone] = qboContact.AlternatePhone;
    }

    /// <summary>
    /// Each MYOB card becomes one row. Individuals are typed Individual and their full name also
    /// goes into the company column; other cards are typed Company under the card name. A company
    /// card with a first or last name also gets a personnel row. Column defaults stamp the workflow
    /// and connect settings id, and the table is then reordered by company name.
    /// </summary>
    private System.Data.DataTable FormatMyobContactsToDataTable(long connectSettingsId, List<Data.MyobArl.Entities.MyobContact> myobContacts)
    {
      var table = GetEmptyAccountingContactsConversionDataTable();
      table.Columns[Strings.ImportContactColumn_WorkflowType].DefaultValue = MyobContactImportWorkflow;
      table.Columns[Strings.ImportContactColumn_ConnectSettingsId].DefaultValue = connectSettingsId;

      foreach (var myobContact in myobContacts)
      {
        var row = table.NewRow();

        // Individuals:
        if (myobContact.IsIndividual)
        {
          row[Strings.ImportContactColumn_Type] = Strings.Individual;
          var firstName = myobContact.FirstName;
          var lastName = myobContact.LastName;
          if (!string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
          {
            lastName = firstName; // Make Last Name same as first name
          }
          row[Strings.ImportContactColumn_PersonFirstname] = firstName;
          row[Strings.ImportContactColumn_PersonLastName] = lastName;
          row[Strings.ImportContactColumn_CompanyName] = (myobContact.FirstName + " " + myobContact.LastName).Trim();
        }
        else
        {
          row[Strings.ImportContactColumn_Type] = Strings.Company;
          row[Strings.ImportContactColumn_CompanyName] = myobContact.Name;
          // The personnel row is added to the table before its company row; OrderDataTableRecords
          // later reorders the table by company name.
          if (!string.IsNullOrWhiteSpace(myobContact.FirstName) || !string.IsNullOrWhiteSpace(myobContact.LastName))
          {
            // Company with nested person inside
            AddMyobPrimaryPerson(myobContact, ref table);
          }
        }
        row[Strings.ImportContactColumn_ExternalId] = myobContact.ContactID;
        // Customer and supplier flags come from the exact contact type text; any other type leaves
        // both false.
        row[Strings.ImportContactColumn_IsCustomer] = myobContact.ContactType == "Customer" ? true : false;
        row[Strings.ImportContactColumn_IsSupplier] = myobContact.ContactType == "Supplier" ? true : false;
        // The MYOB card id becomes the unique id. ParseMyobContacts treats the value *None, in any
        // case, as no id.
        row[Strings.ImportContactColumn_UniqueID] = myobContact.CardID;
        row[Strings.ImportContactColumn_Email1] = myobContact.BillToEmail;
        row[Strings.ImportContactColumn_Website] = myobContact.BillToWebsite;
        row[Strings.ImportContactColumn_ABN] = myobContact.ABN;
        AssignMyobPhones(ref row, myobContact);
        AssignMyobPostalAddress(ref row, myobContact);
        AssignMyobStreetAddress(ref row, myobContact);
        table.Rows.Add(row);
      }
      this.OrderDataTableRecords(ref table);
      return table;
    }


    /// <summary>
    /// Personnel row for the person named on a company card. It uses the card's name as its company
    /// and the card's id as its external id, and has the same contact details as the company row.
    /// </summary>
    private void AddMyobPrimaryPerson(MyobContact myobContact, ref System.Data.DataTable table)
    {
      DataRow newRow = table.NewRow();
      var firstName = myobContact.FirstName;
      var lastName = myobContact.LastName;
      if (!string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
      {
        lastName = firstName; // Make Last Name same as first name
      }

      newRow[Strings.ImportContactColumn_ExternalId] = myobContact.ContactID;
      newRow[Strings.ImportContactColumn_CompanyName] = myobContact.Name;
      newRow[Strings.ImportContactColumn_PersonFirstname] = firstName;
      newRow[Strings.ImportContactColumn_PersonLastName] = lastName;
      newRow[Strings.ImportContactColumn_Email1] = myobContact.BillToEmail;
      newRow[Strings.ImportContactColumn_Type] = "Personnel";
      newRow[Strings.ImportContactColumn_IsCustomer] = myobContact.ContactType == "Customer" ? true : false;
      newRow[Strings.ImportContactColumn_IsSupplier] = myobContact.ContactType == "Supplier" ? true : false;
      AssignMyobPhones(ref newRow, myobContact);
      AssignMyobPostalAddress(ref newRow, myobContact);
      AssignMyobStreetAddress(ref newRow, myobContact);
      table.Rows.Add(newRow);
    }

    private void AssignMyobStreetAddress(ref DataRow dr, MyobContact myobContact)
    {
      if (myobContact.AddressStreet != null && myobContact.AddressStreet.Contains(System.Environment.NewLine))
      {
        var arr = myobContact.AddressStreet.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
        dr[Strings.ImportContactColumn_Streetaddressaddress1] = arr.First();

        if (arr.Count() > 1)
          dr[Strings.ImportContactColumn_StreetaddressAddress2] = String.Join(", ", arr.Skip(1)).Trim().TrimEnd(',');
      }
      else
      {
        dr[Strings.ImportContactColumn_Streetaddressaddress1] = myobContact.AddressStreet;
      }

      dr[Strings.ImportContactColumn_Streetaddresssuburbtown] = myobContact.AddressCity;
      dr[Strings.ImportContactColumn_StreetaddressState] = myobContact.AddressState;
      dr[Strings.ImportContactColumn_StreetaddressPostcode] = myobContact.AddressPostCode;
      dr[Strings.ImportContactColumn_StreetaddressCountry] = myobContact.AddressCountry;
    }

    /// <summary>
    /// Same splitting as the street address, applied to the bill-to street for the postal columns.
    /// </summary>
    private void AssignMyobPostalAddress(ref DataRow dr, MyobContact myobContact)
    {
      if (myobContact.BillToStreet != null && myobContact.BillToStreet.Contains(System.Environment.NewLine))
      {
        var arr = myobContact.BillToStreet.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
        dr[Strings.ImportContactColumn_Postaladdressaddress1] = arr.First();

        if (arr.Count() > 1)
          dr[Strings.ImportContactColumn_PostaladdressAddress2] = String.Join(", ", arr.Skip(1)).Trim().TrimEnd(',');
      }
      else
      {
        dr[Strings.ImportContactColumn_Postaladdressaddress1] = myobContact.BillToStreet;
      }
      dr[Strings.ImportContactColumn_Postaladdresssuburbtown] = myobContact.BillToCity;
      dr[Strings.ImportContactColumn_PostaladdressState] = myobContact.BillToState;
      dr[Strings.ImportContactColumn_PostaladdressPostcode] = myobContact.BillToPostCode;
      dr[Strings.ImportContactColumn_PostaladdressCountry] = myobContact.BillToCountry;
    }

    /// <summary>
    /// The three bill-to phones fill mobile, phone and work phone in that order, and the fax fills
    /// other phone.
    /// </summary>
    private void AssignMyobPhones(ref DataRow dr, MyobContact myobContact)
    {
      dr[Strings.ImportContactColumn_Mobilephone] = myobContact.BillToPhone1;
      dr[Strings.ImportContactColumn_Phone] = myobContact.BillToPhone2;
      dr[Strings.ImportContactColumn_Workphone] = myobContact.BillToPhone3;
      dr[Strings.ImportContactColumn_Otherphone] = myobContact.BillToFax;
    }

    /// <summary>
    /// Sorts the records by company name so that Personnel records are placed together with their Company.
    /// </summary>
    /// <param name="table">Imported table from the source.</param>
    private void OrderDataTableRecords(ref System.Data.DataTable table)
    {
      // The view's sort takes effect by copying the view into a new table, and the ref parameter
      // lets that new table replace the caller's; without ref the caller would keep the unsorted
      // table. The sort string names a column literally, so the table needs a column of exactly
      // that name or setting the sort throws.
      table.DefaultView.Sort = "Company Name ASC";
      table = table.DefaultView.ToTable();
    }

    /// <summary>
    /// Every Xero contact becomes a company row. It is followed by a personnel row for the
    /// contact's own first and last name when either is present, and by one row per listed contact
    /// person. Column defaults stamp the workflow and connect settings id, and the table isn't
    /// reordered, so each company's people follow it directly.
    /// </summary>
    private System.Data.DataTable FormatXeroContactsToDataTable(long connectSettingsId, List<XeroContact> xeroContacts)
    {
      var table = GetEmptyAccountingContactsConversionDataTable();
      table.Columns[Strings.ImportContactColumn_WorkflowType].DefaultValue = XeroContactImportWorkflow;
      table.Columns[Strings.ImportContactColumn_ConnectSettingsId].DefaultValue = connectSettingsId;


      foreach (var xeroContact in xeroContacts)
      {
        var row = table.NewRow();
        row[Strings.ImportContactColumn_ExternalId] = xeroContact.Id;
        row[Strings.ImportContactColumn_CompanyName] = xeroContact.Name;
        row[Strings.ImportContactColumn_UniqueID] = xeroContact.ContactNumber;
        row[Strings.ImportContactColumn_IsCustomer] = xeroContact.IsCustomer;
        row[Strings.ImportContactColumn_IsSupplier] = xeroContact.IsSupplier;
        row[Strings.ImportContactColumn_Type] = "Company";
        AssignXeroPhones(ref row, xeroContact);
        row[Strings.ImportContactColumn_SkypeID] = xeroContact.SkypeUserName;
        row[Strings.ImportContactColumn_Website] = xeroContact.Website;
        AssignXeroPostalAddress(ref row, xeroContact);
        AssignXeroStreetAddress(ref row, xeroContact);
        // The Xero tax number is written to the ABN column.
        row[Strings.ImportContactColumn_ABN] = xeroContact.TaxNumber;

        table.Rows.Add(row);

        if (!string.IsNullOrWhiteSpace(xeroContact.FirstName) || !string.IsNullOrWhiteSpace(xeroContact.LastName))
        {
          AddXeroPrimaryPerson(xeroContact, ref table);
        }

        foreach (var contactPerson in xeroContact.ContactPersons)
        {
          AddXeroSecondaryPerson(xeroContact, contactPerson, ref table);
        }
      }
      return table;
    }

    /// <summary>
    /// The street address comes from the Xero address of street type and the postal address from
    /// the post office box type; region becomes state.
    /// </summary>
    private void AssignXeroStreetAddress(ref DataRow dr, XeroContact xeroContact)
    {
      XeroAddress address = GetXeroContactAddress(xeroContact, XeroAddressType.Street);
      dr[Strings.ImportContactColumn_Streetaddressaddress1] = address.AddressLine1;
      dr[Strings.ImportContactColumn_StreetaddressAddress2] = address.AddressLine2;
      dr[Strings.ImportContactColumn_Streetaddresssuburbtown] = address.City;
      dr[Strings.ImportContactColumn_StreetaddressState] = address.Region;
      dr[Strings.ImportContactColumn_StreetaddressPostcode] = address.PostalCode;
      dr[Strings.ImportContactColumn_StreetaddressCountry] = address.Country;
    }

    private void AssignXeroPostalAddress(ref DataRow dr, XeroContact xeroContact)
    {
      XeroAddress address = GetXeroContactAddress(xeroContact, XeroAddressType.PostOfficeBox);
      dr[Strings.ImportContactColumn_Postaladdressaddress1] = address.AddressLine1;
      dr[Strings.ImportContactColumn_PostaladdressAddress2] = address.AddressLine2;
      dr[Strings.ImportContactColumn_Postaladdresssuburbtown] = address.City;
      dr[Strings.ImportContactColumn_PostaladdressState] = address.Region;
      dr[Strings.ImportContactColumn_PostaladdressPostcode] = address.PostalCode;
      dr[Strings.ImportContactColumn_PostaladdressCountry] = address.Country;
    }

    private void AssignXeroPhones(ref DataRow dr, XeroContact xeroContact)
    {
      dr[Strings.ImportContactColumn_Phone] = GetXeroFullContactPhoneNumber(xeroContact, XeroPhoneType.Default);
      dr[Strings.ImportContactColumn_Mobilephone] = GetXeroFullContactPhoneNumber(xeroContact, XeroPhoneType.Mobile);
      dr[Strings.ImportContactColumn_Workphone] = GetXeroFullContactPhoneNumber(xeroContact, XeroPhoneType.DirectDial);
      dr[Strings.ImportContactColumn_Otherphone] = GetXeroFullContactPhoneNumber(xeroContact, XeroPhoneType.Fax);
    }

    /// <summary>
    /// Joins country code, area code and number with spaces and trims the ends. Example: 61, 2 and
    /// 55501234 give 61 2 55501234. A blank country code leaves 2 55501234, and a blank area code
    /// in the middle leaves a double space.
    /// </summary>
    private string GetXeroFullContactPhoneNumber(XeroContact xeroContact, XeroPhoneType xeroPhoneType)
    {
      var phone = xeroContact.Phones.Find(p => p.PhoneType == xeroPhoneType);
      return (phone.PhoneCountryCode + " " + phone.PhoneAreaCode + " " + phone.PhoneNumber).Trim();
    }

    /// <summary>
    /// Returns the first address of the given type, or null when the contact has none.
    /// </summary>
    private XeroAddress GetXeroContactAddress(XeroContact xeroContact, XeroAddressType addressType)
    {
      return xeroContact.Addresses.Find(a => a.AddressType == addressType);
    }

    /// <summary>
    /// Personnel row for the name on the Xero contact itself; its contact details are the
    /// company's.
    /// </summary>
    private void AddXeroPrimaryPerson(XeroContact xeroContact, ref System.Data.DataTable table)
    {
      DataRow newRow = table.NewRow();
      var firstName = xeroContact.FirstName;
      var lastName = xeroContact.LastName;
      if (!string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
      {
        lastName = firstName; // Make Last Name same as first name
      }

      newRow[Strings.ImportContactColumn_ExternalId] = xeroContact.Id;
      newRow[Strings.ImportContactColumn_CompanyName] = xeroContact.Name;
      newRow[Strings.ImportContactColumn_PersonFirstname] = firstName;
      newRow[Strings.ImportContactColumn_PersonLastName] = lastName;
      newRow[Strings.ImportContactColumn_Email1] = xeroContact.EmailAddress;
      newRow[Strings.ImportContactColumn_IsCustomer] = xeroContact.IsCustomer;
      newRow[Strings.ImportContactColumn_IsSupplier] = xeroContact.IsSupplier;
      newRow[Strings.ImportContactColumn_Type] = "Personnel";
      AssignXeroPhones(ref newRow, xeroContact);
      AssignXeroPostalAddress(ref newRow, xeroContact);
      AssignXeroStreetAddress(ref newRow, xeroContact);
      table.Rows.Add(newRow);
    }

    /// <summary>
    /// Personnel row for one listed contact person. Names and email come from the person; phones,
    /// addresses, flags and external id come from the parent contact.
    /// </summary>
    private void AddXeroSecondaryPerson(XeroContact xeroContact, ContactPerson contactPerson, ref System.Data.DataTable table)
    {
      DataRow newRow = table.NewRow();
      var firstName = contactPerson.FirstName;
      var lastName = contactPerson.LastName;
      if (!string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
      {
        lastName = firstName; // Make Last Name same as first name
      }
      newRow[Strings.ImportContactColumn_ExternalId] = xeroContact.Id;
      newRow[Strings.ImportContactColumn_CompanyName] = xeroContact.Name;
      newRow[Strings.ImportContactColumn_PersonFirstname] = firstName;
      newRow[Strings.ImportContactColumn_PersonLastName] = lastName;
      newRow[Strings.ImportContactColumn_Email1] = contactPerson.EmailAddress;
      newRow[Strings.ImportContactColumn_IsCustomer] = xeroContact.IsCustomer;
      newRow[Strings.ImportContactColumn_IsSupplier] = xeroContact.IsSupplier;
      newRow[Strings.ImportContactColumn_Type] = "Personnel";
      AssignXeroPhones(ref newRow, xeroContact);
      AssignXeroPostalAddress(ref newRow, xeroContact);
      AssignXeroStreetAddress(ref newRow, xeroContact);
      table.Rows.Add(newRow);
    }

    /// <summary>
    /// Builds the empty table used by the three accounting formatters. Each column is added under a
    /// short key and then renamed to its localised caption, so rows are addressed by localised
    /// names, which the parsers match against each ExcelColumn attribute. Workflow type and nesting
    /// level are int, the customer and supplier flags bool, connect settings id long, and the rest
    /// strings.
    /// </summary>
    private System.Data.DataTable GetEmptyAccountingContactsConversionDataTable()
    {
      var columns = new Dictionary<string, Tuple<string, Type>>();
      columns.Add("Errors", new Tuple<string, Type>(Strings.Errors, typeof(String)));
      columns.Add("CompanyName", new Tuple<string, Type>(Strings.ImportContactColumn_CompanyName, typeof(String)));
      columns.Add("PersonTitle", new Tuple<string, Type>(Strings.ImportContactColumn_PersonTitle, typeof(String)));
      columns.Add("PersonFirstName", new Tuple<string, Type>(Strings.ImportContactColumn_PersonFirstname, typeof(String)));
      columns.Add("PersonLastName", new Tuple<string, Type>(Strings.ImportContactColumn_PersonLastName, typeof(String)));
      columns.Add("UniqueId", new Tuple<string, Type>(Strings.ImportContactColumn_UniqueID, typeof(String)));
      columns.Add("ContactTypeName", new Tuple<string, Type>(Strings.ImportContactColumn_Type, typeof(String)));
      columns.Add("Roles", new Tuple<string, Type>(Strings.ImportContactColumn_Roles, typeof(String)));
      columns.Add("Status", new Tuple<string, Type>(Strings.ImportContactColumn_Status, typeof(String)));
      columns.Add("TaxReg", new Tuple<string, Type>(Strings.ImportContactColumn_ACN, typeof(String)));
      columns.Add("ABN", new Tuple<string, Type>(Strings.ImportContactColumn_ABN, typeof(String)));
      columns.Add("Website", new Tuple<string, Type>(Strings.ImportContactColumn_Website, typeof(String)));
      columns.Add("Mobile", new Tuple<string, Type>(Strings.ImportContactColumn_Mobilephone, typeof(String)));
      columns.Add("Phone", new Tuple<string, Type>(Strings.ImportContactColumn_Phone, typeof(String)));
      columns.Add("Phone2", new Tuple<string, Type>(Strings.ImportContactColumn_Workphone, typeof(String)));
      columns.Add("Phone3", new Tuple<string, Type>(Strings.ImportContactColumn_Otherphone, typeof(String)));
      columns.Add("Twitter", new Tuple<string, Type>(Strings.ImportContactColumn_TwitterID, typeof(String)));
      columns.Add("SkypeName", new Tuple<string, Type>(Strings.ImportContactColumn_SkypeID, typeof(String)));
      columns.Add("LinkedIn", new Tuple<string, Type>(Strings.ImportContactColumn_LinkedInID, typeof(String)));
      columns.Add("Email1", new Tuple<string, Type>(Strings.ImportContactColumn_Email1, typeof(String)));
      columns.Add("Email2", new Tuple<string, Type>(Strings.ImportContactColumn_Email2, typeof(String)));
      columns.Add("Email3", new Tuple<string, Type>(Strings.ImportContactColumn_Email3, typeof(String)));
      columns.Add("Email4", new Tuple<string, Type>(Strings.ImportContactColumn_Email4, typeof(String)));
      columns.Add("Tags", new Tuple<string, Type>(Strings.ImportContactColumn_Tags, typeof(String)));
      columns.Add("Address1Address1", new Tuple<string, Type>(Strings.ImportContactColumn_Streetaddressaddress1, typeof(String)));
      columns.Add("Address1Address2", new Tuple<string, Type>(Strings.ImportContactColumn_StreetaddressAddress2, typeof(String)));
      columns.Add("Address1Town", new Tuple<string, Type>(Strings.ImportContactColumn_Streetaddresssuburbtown, typeof(String)));
      columns.Add("Address1State", new Tuple<string, Type>(Strings.ImportContactColumn_StreetaddressState, typeof(String)));
      columns.Add("Address1ZipCode", new Tuple<string, Type>(Strings.ImportContactColumn_StreetaddressPostcode, typeof(String)));
      columns.Add("Address1Country", new Tuple<string, Type>(Strings.ImportContactColumn_StreetaddressCountry, typeof(String)));
      columns.Add("Address2Address1", new Tuple<string, Type>(Strings.ImportContactColumn_Billingaddressaddress1, typeof(String)));
      columns.Add("Address2Address2", new Tuple<string, Type>(Strings.ImportContactColumn_BillingaddressAddress2, typeof(String)));
      columns.Add("Address2Town", new Tuple<string, Type>(Strings.ImportContactColumn_Billingaddresssuburbtown, typeof(String)));
      columns.Add("Address2State", new Tuple<string, Type>(Strings.ImportContactColumn_BillingaddressState, typeof(String)));
      columns.Add("Address2ZipCode", new Tuple<string, Type>(Strings.ImportContactColumn_BillingaddressPostcode, typeof(String)));
      columns.Add("Address2Country", new Tuple<string, Type>(Strings.ImportContactColumn_BillingaddressCountry, typeof(String)));
      columns.Add("Address3Address1", new Tuple<string, Type>(Strings.ImportContactColumn_Postaladdressaddress1, typeof(String)));
      columns.Add("Address3Address2", new Tuple<string, Type>(Strings.ImportContactColumn_PostaladdressAddress2, typeof(String)));
      columns.Add("Address3Town", new Tuple<string, Type>(Strings.ImportContactColumn_Postaladdresssuburbtown, typeof(String)));
      columns.Add("Address3State", new Tuple<string, Type>(Strings.ImportContactColumn_PostaladdressState, typeof(String)));
      columns.Add("Address3ZipCode", new Tuple<string, Type>(Strings.ImportContactColumn_PostaladdressPostcode, typeof(String)));
      columns.Add("Address3Country", new Tuple<string, Type>(Strings.ImportContactColumn_PostaladdressCountry, typeof(String)));
      columns.Add("Address4Address1", new Tuple<string, Type>(Strings.ImportContactColumn_Otheraddressaddress1, typeof(String)));
      columns.Add("Address4Address2", new Tuple<string, Type>(Strings.ImportContactColumn_OtheraddressAddress2, typeof(String)));
      columns.Add("Address4Town", new Tuple<string, Type>(Strings.ImportContactColumn_Otheraddresssuburbtown, typeof(String)));
      columns.Add("Address4State", new Tuple<string, Type>(Strings.ImportContactColumn_OtheraddressState, typeof(String)));
      columns.Add("Address4ZipCode", new Tuple<string, Type>(Strings.ImportContactColumn_OtheraddressPostcode, typeof(String)));
      columns.Add("Address4Country", new Tuple<string, Type>(Strings.ImportContactColumn_OtheraddressCountry, typeof(String)));
      columns.Add("WorkflowType", new Tuple<string, Type>(Strings.ImportContactColumn_WorkflowType, typeof(int)));
      columns.Add("RecordNestingLevel", new Tuple<string, Type>(Strings.ImportContactColumn_RecordNestingLevel, typeof(int)));

      columns.Add("IsCustomer", new Tuple<string, Type>(Strings.ImportContactColumn_IsCustomer, typeof(bool)));
      columns.Add("IsSupplier", new Tuple<string, Type>(Strings.ImportContactColumn_IsSupplier, typeof(bool)));
      columns.Add("ExternalId", new Tuple<string, Type>(Strings.ImportContactColumn_ExternalId, typeof(string)));
      columns.Add("ConnectSettingsId", new Tuple<string, Type>(Strings.ImportContactColumn_ConnectSettingsId, typeof(long)));

      var table = new System.Data.DataTable();
      foreach (var column in columns)
      {
        table.Columns.Add(column.Key, column.Value.Item2);
        table.Columns[column.Key].Caption = column.Value.Item1;
        // Renaming after adding makes the key only a placeholder; two keys with the same localised
        // caption would throw on the second rename.
        table.Columns[column.Key].ColumnName = column.Value.Item1;
      }
      return table;
    }

    /// <summary>
    /// Returns the stored workbook for the job from the repository.
    /// </summary>
    public byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId)
    {
      return this.importContactsRepository.GetImportExcel(JobType, jobId, organisationId, loggedInUserId);
    }

    /// <summary>
    /// Runs the parse for a job: the status moves to PARSE_START, the table is parsed, the rows are
    /// stored with the job, and the status moves to PARSE_END. If parsing throws, the status stays
    /// at PARSE_START.
    /// </summary>
    public void Parse(long organisationId, long loggedInUserId, string jobId, System.Data.DataTable contactsTable)
    {
      SetJobStatusInDb(organisationId, jobId, "PARSE_START", string.Empty);
      List<ImportContactRow> parseResult = this.Parse(organisationId, contactsTable);
      this.importContactsRepository.UploadParsedRecords(JobType, jobId, organisationId, loggedInUserId, parseResult);
      SetJobStatusInDb(organisationId, jobId, "PARSE_END", string.Empty);
    }

    /// <summary>
    /// Reports status only for the organisation's current job; any other job id gives null.
    /// </summary>
    public Bralario.Models.ImportJobStatus GetJobStatus(long organisationId, string jobId)
    {
      var org = unitOfWork.Organisations.GetById(organisationId);
      if (org.ImportContactJobId == jobId)
      {
        return new Bralario.Models.ImportJobStatus() { Id = jobId, Error = org.ImportContactJobError, Status = org.ImportContactJobStatus };
      }
      return null;
    }

    /// <summary>
    /// Writes status and error only while the id is still the organisation's current job, so an
    /// older job can't overwrite a newer one's status.
    /// </summary>
    public Bralario.Models.ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error)
    {
      // Reset so that a recent off db read entity is read again by Audit job running in 
      // parallel - so that it gets update job statuses from it.
      unitOfWork.Reset();
      var org = unitOfWork.Organisations.GetById(organisationId);

      if (org.ImportContactJobId == jobId)
      {
        org.ImportContactJobError = error;
        org.ImportContactJobStatus = jobStatus;
        unitOfWork.SaveChanges();
      }

      return null;
    }

    /// <summary>
    /// Marks the given rows skipped. Fetched rows whose parent is one of the given ids and that
    /// aren't skipped yet are marked too. These child rows are looked for only among the rows
    /// returned for these ids.
    /// </summary>
    public void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> rowIdsToSkip)
    {
      var recordsToDeselect = this.importContactsRepository.GetById<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, rowIdsToSkip, true);
      if (recordsToDeselect == null)
        return;

      // Find child records for all records being deslected
      List<ImportContactRow> childRecords = recordsToDeselect.Where(r => r.ParentId.HasValue && rowIdsToSkip.Contains(r.ParentId.Value) && !r.Skipped).ToList();

      // Deselect child records as well as the parent records (the ones the cursor in on right now)
      if (childRecords != null && childRecords.Count > 0)
      {
        childRecords.ForEach(cr => recordsToDeselect.Add(cr));
      }

      recordsToDeselect.ToList().ForEach(r => r.Skipped = true);
      this.importContactsRepository.Update<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, recordsToDeselect.ToList());
    }

    /// <summary>
    /// Unskips the given rows. Parsed rows have negative ids, so a parent id of zero or below
    /// points at a row of this job, and those parent rows are unskipped as well, keeping personnel
    /// from being selected without their in-job company. Parent ids above zero point at saved
    /// contacts and need no change.
    /// </summary>
    public void Select(long organisationId, long loggedInUserId, string jobId, List<long> rowIdsToSkip)
    {
      var recordsToSelect = this.importContactsRepository.GetById<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, rowIdsToSkip, false);

      // If there are no records to be selected then don't proceed further
      if (recordsToSelect == null)
        return;

      // Find the parent records within this job (temporary ids) so that they get selected as well.
      List<long> parentIds = recordsToSelect.Where((r) => r.ParentId.HasValue && r.ParentId.Value <= 0).Select((r) => r.ParentId.Value).ToList();

      if (parentIds != null && parentIds.Count > 0)
      {
        foreach (var parentRecord in this.importContactsRepository.GetById<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, parentIds, false))
        {
          recordsToSelect.Add(parentRecord);
        }
      }

      recordsToSelect.ToList().ForEach(r => r.Skipped = false);

      this.importContactsRepository.Update<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, recordsToSelect.ToList());
    }

    /// <summary>
    /// Sets the skipped flag on every row without errors; rows with errors are left as they are.
    /// </summary>
    public void ToggleSkipAllNoErrorRecords(long organisationId, long loggedInUserId, string jobId, bool setSkipped)
    {
      List<ImportContactRow> records = this.importContactsRepository.GetAll<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
      if (records == null)
        return;

      var noErrorRecords = records.Where(r => r.HasError == false).ToList();
      noErrorRecords.ForEach(r => r.Skipped = setSkipped);
      this.importContactsRepository.Update<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, noErrorRecords.ToList());
    }

    /// <summary>
    /// When search text is given, builds a filter that matches it case-insensitively anywhere in
    /// names, postal and street address fields, the four emails, the website and the four main
    /// phones, ignoring blank fields. Example: smi matches a row whose last name is Smith. Without
    /// search text the filter stays null.
    /// </summary>
    public IPagingList<ImportContactRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria)
    {
      Func<ImportContactRow, bool> postFilter = null;
      if (!string.IsNullOrEmpty(criteria.Search))
      {
        postFilter = (ImportContactRow eachContactRow) =>
        {
          if ((!string.IsNullOrWhiteSpace(eachContactRow.CompanyName) && StringContains(eachContactRow.CompanyName, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PersonFirstName) && StringContains(eachContactRow.PersonFirstName, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PersonLastName) && StringContains(eachContactRow.PersonLastName, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.Address1) && StringContains(eachContactRow.PostalAddress.Address.Address1, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.Address2) && StringContains(eachContactRow.PostalAddress.Address.Address2, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.Town) && StringContains(eachContactRow.PostalAddress.Address.Town, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.State) && StringContains(eachContactRow.PostalAddress.Address.State, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.ZipCode) && StringContains(eachContactRow.PostalAddress.Address.ZipCode, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.PostalAddress.Address.Country) && StringContains(eachContactRow.PostalAddress.Address.Country, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.Address1) && StringContains(eachContactRow.StreetAddress.Address.Address1, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.Address2) && StringContains(eachContactRow.StreetAddress.Address.Address2, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.Town) && StringContains(eachContactRow.StreetAddress.Address.Town, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.State) && StringContains(eachContactRow.StreetAddress.Address.State, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.ZipCode) && StringContains(eachContactRow.StreetAddress.Address.ZipCode, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.StreetAddress.Address.Country) && StringContains(eachContactRow.StreetAddress.Address.Country, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Email1) && StringContains(eachContactRow.Email1, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Email2) && StringContains(eachContactRow.Email2, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Email3) && StringContains(eachContactRow.Email3, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Email4) && StringContains(eachContactRow.Email4, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Website) && StringContains(eachContactRow.Website, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Phones.Phone) && StringContains(eachContactRow.Phones.Phone, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Phones.Phone2) && StringContains(eachContactRow.Phones.Phone2, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Phones.Phone3) && StringContains(eachContactRow.Phones.Phone3, criteria.Search))
            || (!string.IsNullOrWhiteSpace(eachContactRow.Phones.Mobile) && StringContains(eachContactRow.Phones.Mobile, criteria.Search)))
          {
            return true;
          }

          return false;
        };
      }

      return this.importContactsRepository.GetPaged<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, criteria, postFilter);
    }

    /// <summary>
    /// Ordinal, case-insensitive substring test. An empty search string would match any source, but
    /// GetPaged only builds the filter for non-empty text.
    /// </summary>
    private bool StringContains(string source, string stringToCheck)
    {
      return source.IndexOf(stringToCheck, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Reports importable rows (no error, not skipped) that share a key with another importable row
    /// of the same type. The key is company name for companies, first and last name for
    /// individuals, and company plus names for personnel. Every member of a duplicate group is
    /// flagged, including the first, and keys are compared exactly, case and spaces included.
    /// </summary>
    public List<ImportContactRow> CheckDuplicatesBeforeImport(long organisationId, long loggedInUserId, string jobId)
    {
      var allRecords = this.importContactsRepository.GetAll<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
      List<ImportContactRow> importableRows = allRecords.Where(r => !r.HasError && !r.Skipped).ToList();

      // ONE: Find all companies with duplicates by company name in the rows ready to import
      importableRows.Where(p => p.ContactTypeId == (long)ContactTypeEnum.Organisation)
                    .GroupBy(p => p.CompanyName)
                    .Where(p => p.Count() > 1)
                    .SelectMany(p => p)
                    .ToList()
                    .ForEach(item =>
                    {
                      // Find record in source records and mark it for Excel report.
                      var foundRecord = importableRows.Find(r => r.Id == item.Id);

                      // Mark it for generating Excel report.
                      foundRecord.IsDuplicateInReadyToImport = true;
                    });

      // TWO: Find all individuals with duplicates by the full name (first & lastname) in the rows ready to import
      importableRows.Where(p => p.ContactTypeId == (long)ContactTypeEnum.Individual)
                    .GroupBy(p => new { p.PersonFirstName, p.PersonLastName }).Where(p => p.Count() > 1)
                    .SelectMany(p => p)
                    .ToList()
                    .ForEach(item =>
                    {
                      var foundRecord = importableRows.Find(r => r.Id == item.Id);

                      // Mark it for generating Excel report.
                      foundRecord.IsDuplicateInReadyToImport = true;
                    });

      // THREE: Find all personnel with duplicates by the full name (first & lastname) and company name in the rows ready to import.
      importableRows.Where(p => p.ContactTypeId == (long)ContactTypeEnum.Personnel)
                    .GroupBy(p => new { p.CompanyName, p.PersonFirstName, p.PersonLastName }).Where(p => p.Count() > 1)
                    .SelectMany(p => p)
                    .ToList()
                    .ForEach(item =>
                    {
                      var foundRecord = importableRows.Find(r => r.Id == item.Id);

                      // Mark it for generating Excel report.
                      foundRecord.IsDuplicateInReadyToImport = true;
                    });

      return importableRows.Where(p => p.IsDuplicateInReadyToImport).ToList();
    }

    /// <summary>
    /// Unlike the check above, keeps the first row of each duplicate group and skips the rest.
    /// GroupBy keeps the rows' order in allRecords. Example: three importable companies named Acme
    /// keep the first and skip two. The matching rows in allRecords are changed, because Import
    /// goes on to use that list.
    /// </summary>
    private void AutoSkipDuplicates(ref List<ImportContactRow> allRecords)
    {
      var importableRows = allRecords.Where(r => !r.HasError && !r.Skipped).ToList();

      // ONE: Find all companies with duplicates by company name in the rows ready to import
      foreach (var item in importableRows.Where(c => c.ContactTypeId == (long)ContactTypeEnum.Organisation).GroupBy(c => c.CompanyName).SelectMany(c => c.Skip(1)))
      {
        SkipDuplicateRecord(allRecords, item);
      }

      // TWO: Find all individuals with duplicates by the full name (first & lastname) in the rows ready to import
      foreach (var item in importableRows.Where(c => c.ContactTypeId == (long)ContactTypeEnum.Individual).GroupBy(p => new { p.PersonFirstName, p.PersonLastName }).SelectMany(c => c.Skip(1)))
      {
        SkipDuplicateRecord(allRecords, item);
      }

      // THREE: Find all personnel with duplicates by the full name (first & lastname) and company name in the rows ready to import.
      foreach (var item in importableRows.Where(c => c.ContactTypeId == (long)ContactTypeEnum.Personnel).GroupBy(p => new { p.CompanyName, p.PersonFirstName, p.PersonLastName }).SelectMany(c => c.Skip(1)))
      {
        SkipDuplicateRecord(allRecords, item);
      }
    }

    /// <summary>
    /// Skipping here changes only the row in memory. Only MYOB and QBO rows get an explanatory
    /// error; rows from other workflows are skipped without one.
    /// </summary>
    private static void SkipDuplicateRecord(List<ImportContactRow> allRecords, ImportContactRow item)
    {
      var foundRecord = allRecords.Find(r => r.Id == item.Id);
      foundRecord.Skipped = true;

      switch (foundRecord.WorkflowType)
      {
        case MyobContactImportWorkflow:
          {
            foundRecord.Errors.Add("Auto-skipped this MYOB duplicate contact");
            break;
          }
        case QboContactImportWorkflow:
          {
            foundRecord.Errors.Add("Auto-skipped this QuickBooks duplicate contact");
            break;
          }
      }
    }

    /// <summary>
    /// Checks the job before posting the import request: an empty check result, or a finished or
    /// failed import status, raises a validation error. The import itself runs in the posted
    /// request, which carries the auto-skip choice.
    /// </summary>
    public void QueueImport(long organisationId, long loggedInUserId, string jobId, bool autoSkipDuplicates)
    {
      var organisation = unitOfWork.Organisations.GetById(organisationId);

      var jobIdCheckMessage = importContactsRepository.ValidateJobId(organisationId, 1, jobId);
      if (string.IsNullOrEmpty(jobIdCheckMessage) || jobIdCheckMessage == "IMPORT_END" || jobIdCheckMessage == "IMPORT_ERROR")
      {
        throw new ValidationException("Invalid job id");
      }

      this.apiTasksRepositoryImports.Post(string.Format("/Api/v2/Organisation/{0}/ImportContacts/Import?jobId={1}&autoSkipDuplicates={2}", organisation.Slug, jobId, autoSkipDuplicates), null);
    }

    /// <summary>
    /// Saves a job's rows as contacts in three passes: companies, then individuals, then personnel.
    /// Each pass commits every hundred saved rows and once at its end, so parents exist before
    /// personnel refer to them. Rows that have errors, are skipped, or fail to save go to
    /// FailedRecords. Afterwards save failures are written back, an error workbook and audit entry
    /// are made, tags are added and follow-up tasks posted.
    /// </summary>
    public ImportContactsResult Import(long organisationId, long loggedInUserId, string jobId, bool autoSkipDuplicates)
    {
      var organisation = unitOfWork.Organisations.GetById(organisationId);
      var importResult = new ImportContactsResult();

      // Organisation rows cannot contain parent ids, Individual rows cannot contain parent ids, Personnel rows need parent ids
      var allRecords = this.importContactsRepository.GetAll<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);

      // Duplicates are skipped before card ids are counted, so rows skipped here don't draw
      // generated ids.
      if (autoSkipDuplicates)
        AutoSkipDuplicates(ref allRecords);

      importResult.Tag = GetTag();
      int uncommittedSize = 0;
      List<ImportContactRow> jobRowsToBeUpdated = new List<ImportContactRow>();
      // Maps each row's negative job id to the contact saved for it; the personnel pass uses it to
      // turn in-job parent ids into saved contact ids.
      var tempIdAndObjectMap = new Dictionary<long, Contact>();
      // Card ids are generated up front for importable rows that lack one, and SaveContact takes
      // one from this queue for each contact saved without a card id.
      var uniqueIds = GetUniqueIds(organisationId, allRecords);

      // Save Organisation type contacts first as Personnel types will need parent ids after Organisation is saved into database with a new id.
      allRecords.Where((r) => r.ContactTypeId == (long)ContactTypeEnum.Organisation).ToList().ForEach((eachOrgRow) =>
      {
        // Returning from the lambda moves on to the next row, so skipped and error rows don't
        // count toward the commit batch.
        if (eachOrgRow.HasError || eachOrgRow.Skipped)
        {
          importResult.FailedRecords.Add(eachOrgRow);
          return;
        }
        else
        {
          var insertedEntity = SaveContact(organisationId, importResult.Tag, eachOrgRow, uniqueIds);
          if (insertedEntity == null)
          {
            importResult.FailedRecords.Add(eachOrgRow);
            // Only rows whose save failed are written back to the job at the end, keeping the
            // error that SaveContact added to them.
            jobRowsToBeUpdated.Add(eachOrgRow);
          }
          else
          {
            insertedEntity.Tags = eachOrgRow.Tags;
            tempIdAndObjectMap.Add(eachOrgRow.Id, insertedEntity);
            importResult.ImportedCount++;
            SaveConnectImportContactMappings(organisationId, eachOrgRow, insertedEntity);
          }
        }

        // Example: with 250 saved companies, commits happen after the 100th and 200th, and the
        // commit after the loop saves the last 50.
        uncommittedSize++;
        if (uncommittedSize == commitChunkSize)
        {
          Commit();
          uncommittedSize = 0;
        }
      });

      // Saves the last partial chunk of companies before individuals start, so every saved company
      // exists before the personnel pass refers to it.
      Commit();
      uncommittedSize = 0;

      // Save Individuals 
      allRecords.Where((r) => r.ContactTypeId == (long)ContactTypeEnum.Individual).ToList().ForEach((eachIndividualRow) =>
      {
        if (eachIndividualRow.HasError || eachIndividualRow.Skipped)
        {
          importResult.FailedRecords.Add(eachIndividualRow);
          return;
        }
        else
        {
          var insertedEntity = SaveContact(organisationId, importResult.Tag, eachIndividualRow, uniqueIds);
          if (insertedEntity == null)
          {
            importResult.FailedRecords.Add(eachIndividualRow);
            jobRowsToBeUpdated.Add(eachIndividualRow);
          }
          else
          {
            insertedEntity.Tags = eachIndividualRow.Tags;
            tempIdAndObjectMap.Add(eachIndividualRow.Id, insertedEntity);
            importResult.ImportedCount++;
            SaveConnectImportContactMappings(organisationId, eachIndividualRow, insertedEntity);
          }
        }

        uncommittedSize++;
        if (uncommittedSize == commitChunkSize)
        {
          Commit();
          uncommittedSize = 0;
        }
      });

      Commit();
      uncommittedSize = 0;

      // Grab personnel records and (step four) Save them - with saved contact ids as their perant ids - Skipping when parent ids don't exist above.
      var personnels = allRecords.Where((r) => r.ContactTypeId == (long)ContactTypeEnum.Personnel).ToList();

      // FOR Personnels don't have parent ids: Assign their new parent ids(temp ids pointing to real ids, where each parent id is saved already above)
      personnels.Where((r) => r.ParentId < 0).ToList().ForEach((eachPersonnelRecord) =>
      {
        // Only parents within the job (negative ids) are remapped; parents saved before this
        // import keep their positive ids. A parent that was skipped, had errors or failed to save
        // isn't in the map, so the id becomes 0 and the row fails below.
        eachPersonnelRecord.ParentId = tempIdAndObjectMap.ContainsKey(eachPersonnelRecord.ParentId.Value) ? tempIdAndObjectMap[eachPersonnelRecord.ParentId.Value].Id : 0;
      });

      personnels.ForEach((eachPersonnelRow) =>
      {
        if (eachPersonnelRow.HasError || eachPersonnelRow.Skipped)
        {
          importResult.FailedRecords.Add(eachPersonnelRow);
          return;
        }

        // Personnel without a usable parent get a company-not-imported error naming their company
        // and aren't saved.
        if (!eachPersonnelRow.ParentId.HasValue || eachPersonnelRow.ParentId <= 0)
        {
          importResult.FailedRecords.Add(eachPersonnelRow);
          eachPersonnelRow.Errors.Add(string.Format(Strings.CompanyIsNotImported, eachPersonnelRow.CompanyName));
          return;
        }

        var insertedEntity = SaveContact(organisationId, importResult.Tag, eachPersonnelRow, uniqueIds, eachPersonnelRow.ParentId.Value);
        if (insertedEntity == null)
        {
          importResult.FailedRecords.Add(eachPersonnelRow);
          jobRowsToBeUpdated.Add(eachPersonnelRow);
        }
        else
        {
          insertedEntity.Tags = eachPersonnelRow.Tags;
          tempIdAndObjectMap.Add(eachPersonnelRow.Id, insertedEntity);
          importResult.ImportedCount++;
          SaveConnectImportContactMappings(organisationId, eachPersonnelRow, insertedEntity);
        }

        uncommittedSize++;
        if (uncommittedSize == commitChunkSize)
        {
          Commit();
          uncommittedSize = 0;
        }
      });

      // Final commit for the personnel pass.
      unitOfWork.SaveChanges();
      unitOfWork.Reset();

      uncommittedSize = 0;
      // Rows whose type id is zero or below were picked by none of the three passes, so they are
      // added to the failures here.
      List<ImportContactRow> failedRecords = allRecords.Where(r => r.ContactTypeId <= 0).ToList();
      importResult.FailedRecords.AddRange(failedRecords);
      this.importContactsRepository.Update<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, jobRowsToBeUpdated);
      importResult.ResultFileName = UploadErrorExcelToBlob(organisationId, jobId, importResult);
      LogImportStatusInAudit(organisationId, loggedInUserId, jobId, importResult);
      // Only contacts with an id above zero count as imported for tagging, provisioning and
      // statistics.
      var importedContacts = tempIdAndObjectMap.Values.Where(c => c.Id > 0).ToList();
      AddTagsToImportedContacts(organisationId, importResult.Tag, importedContacts);
      var contactIds = importedContacts.Select(c => c.Id).ToList();
      // Provisioning runs as a separate posted request over the imported contact ids.
      this.apiTasksRepositoryImports.Post("/Api/v2/Organisation/" + organisation.Slug + "/Contacts/ProvisionContactsAfterImport", contactIds);
      this.UpdateStatistics(organisationId, organisation.Slug, importedContacts);
      ClearStatisticsCache(organisationId);

      return importResult;
    }

    /// <summary>
    /// Records the source id of each contact imported from Xero, MYOB or QBO; spreadsheet rows get
    /// no mapping. Xero rows are always mapped as customers. MYOB and QBO rows are mapped as
    /// customers when flagged, otherwise as suppliers when flagged, and otherwise no contact type
    /// is assigned.
    /// </summary>
    private void SaveConnectImportContactMappings(long organisationId, ImportContactRow importContactRow, Contact contact)
    {
      if (importContactRow.WorkflowType == XeroContactImportWorkflow || importContactRow.WorkflowType == MyobContactImportWorkflow || importContactRow.WorkflowType == QboContactImportWorkflow)
      {
        var connectImportContactMappings = new ConnectImportContactMappings();
        connectImportContactMappings.Contact = contact;
        connectImportContactMappings.ExternalId = importContactRow.ExternalId;

        if (importContactRow.WorkflowType == XeroContactImportWorkflow)
        {
          connectImportContactMappings.ContactType = (int)ConnectIntegrationContactType.Customer;
        }
        else if (importContactRow.WorkflowType == MyobContactImportWorkflow || importContactRow.WorkflowType == QboContactImportWorkflow)
        {
          if (importContactRow.IsCustomer)
          {
            connectImportContactMappings.ContactType = (int)ConnectIntegrationContactType.Customer;
          }
          else if (importContactRow.IsSupplier)
          {
            connectImportContactMappings.ContactType = (int)ConnectIntegrationContactType.Supplier;
          }
        }
        connectImportContactMappings.ConnectSettingsId = importContactRow.ConnectSettingsId;
        this.unitOfWork.ConnectImportContactMappingsRepository.Create(organisationId, connectImportContactMappings);
      }
    }

    public int GetSkippedRowCount(long organisationId, long loggedInUserId, string jobId)
    {
      return this.importContactsRepository.GetSkippedRowCount<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
    }

    public int GetErrorRowCount(long organisationId, long loggedInUserId, string jobId)
    {
      return this.importContactsRepository.GetErrorRowCount<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
    }

    /// <summary>
    /// Builds the export table for a list of rows, one table row per import row, in list order.
    /// </summary>
    public System.Data.DataTable CopyRowsToDatatable(List<ImportContactRow> contactRows)
    {
      var table = GetEmptyTable();

      contactRows.ForEach((row) =>
      {
        CopyRowToTable(table, row);
      });

      return table;
    }

    public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
    {
      return this.importContactsRepository.GetJobStatistics<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
    }

    /// <summary>
    /// Skips every row with an error. Error rows without a parent are treated as parents: rows
    /// pointing at them get a message that the parent company has errors and are skipped too.
    /// Example: company row -2 has an error and personnel row -5 has parent -2, so both are skipped
    /// and -5 gains the message.
    /// </summary>
    public void SkipAllErrors(long organisationId, long loggedInUserId, string jobId)
    {
      var allRecords = this.importContactsRepository.GetAll<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
      if (allRecords == null)
        return;

      var recordsWithError = allRecords.Where(r => r.HasError).ToList();

      var idsForRecordsWithErrors = recordsWithError.Where(r => r.ParentId.HasValue == false).Select(r => r.Id).ToList();
      var childRecordsOfErrorRecords = allRecords.Where(r => r.ParentId.HasValue && idsForRecordsWithErrors.Contains(r.ParentId.Value)).ToList();
      if (childRecordsOfErrorRecords != null)
      {
        childRecordsOfErrorRecords.ForEach(eachChildRecord => eachChildRecord.Errors.Add("Personnel record cannot be imported as parent company record has errors."));
      }

      var allSkippableRecords = new List<ImportContactRow>();
      allSkippableRecords.AddRange(recordsWithError);
      allSkippableRecords.AddRange(childRecordsOfErrorRecords);
      allSkippableRecords.ForEach(r => r.Skipped = true);
      this.importContactsRepository.Update<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType, allSkippableRecords);
    }

    /// <summary>
    /// Formats each audit time in the current user's time zone with the general date and time
    /// pattern, then pages the list by the criteria.
    /// </summary>
    public IPagingList<ImportAudit> GetPagedAudits(long organisationId, ImportAuditCriteria criteria)
    {
      var itemsPaged = tableUnitOfWork.ImportAudit.GetAuditsByCriteria(organisationId, criteria).ToList();
      IList<ImportAudit> formattedResults = new List<ImportAudit>();
      itemsPaged.ForEach((a) =>
      {
        a.AuditDateTimeString = a.AuditDateTime.AsLocalTime(unitOfWork.CurrentUser.TimezoneId).ToString("G");
        formattedResults.Add(a);
      });
      return itemsPaged.ToPagingList(criteria);
    }

    public byte[] GetExcelWithErrorRecords(long organisationId, string fileName)
    {
      return this.importContactsRepository.DownloadExcelWithErrorRecords(organisationId, fileName);
    }

    /// <summary>
    /// Stores only the imported count, result file name and tag; the failed rows aren't kept with
    /// the result.
    /// </summary>
    public void SaveResult(long organisationId, string jobId, Models.ImportContactsResult result)
    {
      var resultToBeStored = new Models.ImportContactsResult()
      {
        ImportedCount = result.ImportedCount,
        ResultFileName = result.ResultFileName,
        Tag = result.Tag
      };

      importContactsRepository.SaveImportResult(organisationId, jobId, JobType, resultToBeStored);
    }

    public Models.ImportContactsResult GetResult(long organisationId, string jobId)
    {
      return this.importContactsRepository.GetImportResult<Models.ImportContactsResult>(organisationId, jobId, JobType);
    }

    /// <summary>
    /// Clears the organisation's timesheet summary cache and resets its statistics. For each
    /// imported contact that has a parent contact id, it queues a contact rebuild to run after
    /// save, using that contact's own id in the path. The final SaveChanges writes these.
    /// </summary>
    private void UpdateStatistics(long organisationId, string slug, List<Contact> importedContacts)
    {
      ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", organisationId));
      unitOfWork.Organisations.ResetStatistics(organisationId);
      importedContacts.Where(eachContact => eachContact.ParentContactId.HasValue).ToList().ForEach(eachParentContact =>
      {
        unitOfWork.PostApiTaskAfterSave("/Api/v2/Organisation/" + slug + "/Statistics/" + eachParentContact.Id.ToString() + "/RebuildContact",
                                          new { OrganisationId = organisationId },
                                          WellKnownConstants.JobQueueType.RebuildStats);
      });
      unitOfWork.SaveChanges();
    }

    /// <summary>
    /// Picks a parser from the first row's workflow code. A table without the workflow column, with
    /// no rows, or with any other code is parsed as a spreadsheet. The first row stands for the
    /// whole table, so all rows of one table must come from the same source.
    /// </summary>
    private List<ImportContactRow> Parse(long orgId, System.Data.DataTable table)
    {
      if (table.Columns.Contains(Strings.ImportContactColumn_WorkflowType))
      {
        if (table.Rows.Count > 0)
        {
          var firstRow = (from DataRow a in table.Rows
          select a).First();
          // Field<int> reads the typed int column that
          // GetEmptyAccountingContactsConversionDataTable creates.
          var importWorkflowType = firstRow.Field<int>(Strings.ImportContactColumn_WorkflowType);

          if (importWorkflowType == XeroContactImportWorkflow)
          {
            return ParseXeroContacts(orgId, table);
          }
          else if (importWorkflowType == MyobContactImportWorkflow)
          {
            return ParseMyobContacts(orgId, table);
          }
          else if (importWorkflowType == QboContactImportWorkflow)
          {
            return ParseQboContacts(orgId, table);
          }
        }
      }

      return ParseExcelContacts(orgId, table);
    }

    /// <summary>
    /// Parses a formatted Xero table. It runs the same steps as the spreadsheet parser, but doesn't
    /// trim string values, and at the end it skips every row not flagged as customer.
    /// </summary>
    private List<ImportContactRow> ParseXeroContacts(long orgId, System.Data.DataTable table)
    {
      var rows = new List<ImportContactRow>();
      var existingRoles = roleService.GetAll(orgId).ToList();
      var existingContactStatus = contactStatusRepository.GetAll(orgId).ToList();
      var salutations = salutationRepository.GetAll(orgId).ToList();
      var properties = GetPropertiesWithExcelColumnAttribute();
      // These collections start with the organisation's saved contacts and grow as rows are
      // accepted, so each row is checked against saved contacts and against earlier rows of the
      // same table.
      var existingUniqueIds = new List<string>();
      var existingCompanyNames = new List<string>();
      var existingIndividualNames = new List<Tuple<string, string>>();
      var existingPersonnels = new Dictionary<long, List<ContactItemForImport>>();

      // Getting all contacts using the GetAll function was resulting in a memory over use exception. 
      // We're now using the GetforImport function which uses SP-side paging, resulting in a significantly smaller amount 
      // of memory being used on this step
      List<ContactItemForImport> existingContacts = GetAllContacts(orgId);

      // Rows get ids -2, -3 and so on, because id is decremented before use. Negative ids mark
      // rows of this job, and parent ids below zero point at them.
      var id = -1;
      FillCollectionsWithExistingValues(existingContacts, ref existingCompanyNames, ref existingIndividualNames, ref existingUniqueIds, ref existingPersonnels);

      var tableColumns = new List<DataColumn>();
      if (table.Columns != null)
      {
        foreach (DataColumn eachColumn in table.Columns)
        {
          tableColumns.Add(eachColumn);
        }
      }

      // Company rows that carry a person's name are split into a company row and a new personnel
      // row before the loop, so the added rows are parsed too.
      SplitCompanyRecordsWithPersonnelDetails(table);

      foreach (DataRow eachRow in table.Rows)
      {
        var row = new ImportContactRow();
        row.Id = --id;
        // Each property with an ExcelColumn attribute takes its value from the first column whose
        // trimmed, lower-cased name equals the attribute's column name; a missing column or a
        // DBNull cell gives null.
        properties.ForEach(p =>
        {
          var excelColumnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
          var matchedColumn = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == excelColumnName.TrimAndLower()).FirstOrDefault();
          var columnValue = matchedColumn != null && !(eachRow[matchedColumn.ColumnName] is DBNull) ? eachRow[matchedColumn.ColumnName] : null;
          p.SetValue(row, columnValue);
        });

        AssignTitle(eachRow, salutations, ref row);
        SetContactType(eachRow, ref row);
        SetRoles(eachRow, existingRoles, ref row);
        SetStatusId(eachRow, existingContactStatus, ref row);
        FillPhones(eachRow, ref row);
        // Each address gets its own type id; CopyRowToTable later writes street, billing, postal
        // and other back out as the Address1 to Address4 columns.
        row.StreetAddress = GetAddress(eachRow, 10, this.streetAddressPropAndColumnMap);
        row.OtherAddress = GetAddress(eachRow, 40, this.otherAddressPropAndColumnMap);
        row.PostalAddress = GetAddress(eachRow, 30, this.postalAddressPropAndColumnMap);
        row.BillingAddress = GetAddress(eachRow, 20, this.billingAddressPropAndColumnMap);
        Validate(ref existingCompanyNames, ref existingIndividualNames, ref row);

        // Unique ids are compared trimmed and lower-cased against saved card ids and earlier rows.
        // Example: a saved card C-01 makes a row with c-01 fail, and a first row with X1 is
        // accepted while a later x1 fails.
        if (!string.IsNullOrWhiteSpace(row.UniqueId))
        {
          string formattedUniqueid = row.UniqueId.TrimAndLower();
          if (existingUniqueIds.Contains(formattedUniqueid))
          {
            row.Errors.Add(string.Format(Strings.AnotherContactAlreadyExistsWithSameUniqueId, row.UniqueId));
          }
          else
          {
            existingUniqueIds.Add(formattedUniqueid);
          }
        }

        rows.Add(row);

        // A Skip or Import cell containing skip, in any case, marks the row skipped; the row still
        // stays in the result.
        if (!string.IsNullOrWhiteSpace(row.SkipOrImport) && row.SkipOrImport.ToLowerInvariant().Contains("skip"))
        {
          row.Skipped = true;
        }
      }

      // Parents are assigned only after every row has been validated, so a personnel row can see
      // that its parent row has errors.
      AssignParentIds(orgId, rows, existingContacts);
      ValidateUniquePersonnelNameForCompany(orgId, rows, existingContacts, existingPersonnels);
      SkipNonCustomerContactsByDefault(rows);
      return rows;
    }

    /// <summary>
    /// Skips every row not flagged as customer, whether or not it has errors.
    /// </summary>
    private void SkipNonCustomerContactsByDefault(List<ImportContactRow> parseResult)
    {
      foreach (var row in parseResult)
      {
        if (!row.IsCustomer)
        {
          row.Skipped = true;
        }
      }
    }

    /// <summary>
    /// Parses an uploaded spreadsheet. It differs from the accounting parsers by trimming string
    /// values and by using Validate, which requires both names for individuals and personnel and
    /// forbids a company name on individuals.
    /// </summary>
    private List<ImportContactRow> ParseExcelContacts(long orgId, System.Data.DataTable table)
    {
      var rows = new List<ImportContactRow>();
      var existingRoles = roleService.GetAll(orgId).ToList();
      var existingContactStatus = contactStatusRepository.GetAll(orgId).ToList();
      var salutations = salutationRepository.GetAll(orgId).ToList();
      var properties = GetPropertiesWithExcelColumnAttribute();
      var existingUniqueIds = new List<string>();
      var existingCompanyNames = new List<string>();
      var existingIndividualNames = new List<Tuple<string, string>>();
      var existingPersonnels = new Dictionary<long, List<ContactItemForImport>>();

      // Getting all contacts using the GetAll function was resulting in a memory over use exception. 
      // We're now using the GetforImport function which uses SP-side paging, resulting in a significantly smaller amount 
      // of memory being used on this step
      List<ContactItemForImport> existingContacts = GetAllContacts(orgId);

      var id = -1;
      FillCollectionsWithExistingValues(existingContacts, ref existingCompanyNames, ref existingIndividualNames, ref existingUniqueIds, ref existingPersonnels);

      var tableColumns = new List<DataColumn>();
      if (table.Columns != null)
      {
        foreach (DataColumn eachColumn in table.Columns)
        {
          tableColumns.Add(eachColumn);
        }
      }

      SplitCompanyRecordsWithPersonnelDetails(table);

      foreach (DataRow eachRow in table.Rows)
      {
        var row = new ImportContactRow();
        row.Id = --id;
        properties.ForEach(p =>
        {
          var excelColumnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
          var matchedColumn = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == excelColumnName.TrimAndLower()).FirstOrDefault();
          var columnValue = matchedColumn != null && !(eachRow[matchedColumn.ColumnName] is DBNull) ? eachRow[matchedColumn.ColumnName] : null;

          // Only string properties are trimmed; other property types get the raw cell value.
          if (p.PropertyType == typeof(string) && columnValue != null)
          {
            columnValue = columnValue.ToString().Trim();
          }
          p.SetValue(row, columnValue);
        });

        AssignTitle(eachRow, salutations, ref row);
        SetContactType(eachRow, ref row);
        SetRoles(eachRow, existingRoles, ref row);
        SetStatusId(eachRow, existingContactStatus, ref row);
        FillPhones(eachRow, ref row);
        row.StreetAddress = GetAddress(eachRow, 10, this.streetAddressPropAndColumnMap);
        row.OtherAddress = GetAddress(eachRow, 40, this.otherAddressPropAndColumnMap);
        row.PostalAddress = GetAddress(eachRow, 30, this.postalAddressPropAndColumnMap);
        row.BillingAddress = GetAddress(eachRow, 20, this.billingAddressPropAndColumnMap);
        Validate(ref existingCompanyNames, ref existingIndividualNames, ref row);

        if (!string.IsNullOrWhiteSpace(row.UniqueId))
        {
          string formattedUniqueid = row.UniqueId.TrimAndLower();
          if (existingUniqueIds.Contains(formattedUniqueid))
          {
            row.Errors.Add(string.Format(Strings.AnotherContactAlreadyExistsWithSameUniqueId, row.UniqueId));
          }
          else
          {
            existingUniqueIds.Add(formattedUniqueid);
          }
        }

        rows.Add(row);

        if (!string.IsNullOrWhiteSpace(row.SkipOrImport) && row.SkipOrImport.ToLowerInvariant().Contains("skip"))
        {
          row.Skipped = true;
        }
      }

      AssignParentIds(orgId, rows, existingContacts);
      ValidateUniquePersonnelNameForCompany(orgId, rows, existingContacts, existingPersonnels);
      return rows;
    }

    /// <summary>
    /// Parses a formatted MYOB table. Unlike the other parsers it doesn't split company rows,
    /// assign parent ids or check personnel names per company. It fills existing values without
    /// grouping personnel, and at the end it skips suppliers that have no errors.
    /// </summary>
    private List<ImportContactRow> ParseMyobContacts(long orgId, System.Data.DataTable table)
    {
      var rows = new List<ImportContactRow>();
      var existingRoles = roleService.GetAll(orgId).ToList();
      var existingContactStatus = contactStatusRepository.GetAll(orgId).ToList();
      var salutations = salutationRepository.GetAll(orgId).ToList();
      var properties = GetPropertiesWithExcelColumnAttribute();
      var existingUniqueIds = new List<string>();
      var existingCompanyNames = new List<string>();
      var existingIndividualNames = new List<Tuple<string, string>>();

      // Getting all contacts using the GetAll function was resulting in a memory over use exception. 
      // We're now using the GetforImport function which uses SP-side paging, resulting in a significantly smaller amount 
      // of memory being used on this step
      List<ContactItemForImport> existingContacts = GetAllContacts(orgId);
      var id = -1;
      FillMyobCollectionsWithExistingValues(existingContacts, ref existingCompanyNames, ref existingIndividualNames, ref existingUniqueIds);

      var tableColumns = new List<DataColumn>();
      if (table.Columns != null)
      {
        foreach (DataColumn eachColumn in table.Columns)
        {
          tableColumns.Add(eachColumn);
        }
      }

      foreach (DataRow eachRow in table.Rows)
      {
        var row = new ImportContactRow();
        row.Id = --id;
        properties.ForEach(p =>
        {
          var excelColumnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
          var matchedColumn = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == excelColumnName.TrimAndLower()).FirstOrDefault();
          var columnValue = matchedColumn != null && !(eachRow[matchedColumn.ColumnName] is DBNull) ? eachRow[matchedColumn.ColumnName] : null;
          p.SetValue(row, columnValue);
        });

        AssignTitle(eachRow, salutations, ref row);
        SetContactType(eachRow, ref row);
        SetRoles(eachRow, existingRoles, ref row);
        SetStatusId(eachRow, existingContactStatus, ref row);
        FillPhones(eachRow, ref row);
        row.StreetAddress = GetAddress(eachRow, 10, this.streetAddressPropAndColumnMap);
        row.OtherAddress = GetAddress(eachRow, 40, this.otherAddressPropAndColumnMap);
        row.PostalAddress = GetAddress(eachRow, 30, this.postalAddressPropAndColumnMap);
        row.BillingAddress = GetAddress(eachRow, 20, this.billingAddressPropAndColumnMap);
        ValidateMyobContacts(ref existingCompanyNames, ref existingIndividualNames, ref row);

        // The value *None, compared trimmed and lower-cased, is cleared, so it is neither checked
        // for uniqueness nor stored as a card id.
        if (row.UniqueId.TrimAndLower() == "*none")
        {
          row.UniqueId = string.Empty;
        }

        if (!string.IsNullOrWhiteSpace(row.UniqueId))
        {
          string formattedUniqueid = row.UniqueId.TrimAndLower();
          if (existingUniqueIds.Contains(formattedUniqueid))
          {
            row.Errors.Add(string.Format(Strings.AnotherContactAlreadyExistsWithSameUniqueId, row.UniqueId));
          }
          else
          {
            existingUniqueIds.Add(formattedUniqueid);
          }
        }

        rows.Add(row);

        if (!string.IsNullOrWhiteSpace(row.SkipOrImport) && row.SkipOrImport.ToLowerInvariant().Contains("skip"))
        {
          row.Skipped = true;
        }
      }

      SkipAllSuppliersByDefault(rows);
      return rows;
    }

    /// <summary>
    /// Parses a formatted QBO table with the full parent and personnel checks. It then marks rows
    /// nested deeper than one level as errors and skips error-free suppliers.
    /// </summary>
    private List<ImportContactRow> ParseQboContacts(long orgId, System.Data.DataTable table)
    {
      var rows = new List<ImportContactRow>();
      var existingRoles = roleService.GetAll(orgId).ToList();
      var existingContactStatus = contactStatusRepository.GetAll(orgId).ToList();
      var salutations = salutationRepository.GetAll(orgId).ToList();
      var properties = GetPropertiesWithExcelColumnAttribute();
      var existingUniqueIds = new List<string>();
      var existingCompanyNames = new List<string>();
      var existingIndividualNames = new List<Tuple<string, string>>();
      var existingPersonnels = new Dictionary<long, List<ContactItemForImport>>();

      // Getting all contacts using the GetAll function was resulting in a memory over use exception. 
      // We're now using the GetforImport function which uses SP-side paging, resulting in a significantly smaller amount 
      // of memory being used on this step
      List<ContactItemForImport> existingContacts = GetAllContacts(orgId);

      var id = -1;
      FillCollectionsWithExistingValues(existingContacts, ref existingCompanyNames, ref existingIndividualNames, ref existingUniqueIds, ref existingPersonnels);

      var tableColumns = new List<DataColumn>();
      if (table.Columns != null)
      {
        foreach (DataColumn eachColumn in table.Columns)
        {
          tableColumns.Add(eachColumn);
        }
      }

      SplitCompanyRecordsWithPersonnelDetails(table);

      foreach (DataRow eachRow in table.Rows)
      {
        var row = new ImportContactRow();
        row.Id = --id;
        properties.ForEach(p =>
        {
          var excelColumnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;
          var matchedColumn = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == excelColumnName.TrimAndLower()).FirstOrDefault();
          var columnValue = matchedColumn != null && !(eachRow[matchedColumn.ColumnName] is DBNull) ? eachRow[matchedColumn.ColumnName] : null;
          p.SetValue(row, columnValue);
        });

        AssignTitle(eachRow, salutations, ref row);
        SetContactType(eachRow, ref row);
        SetRoles(eachRow, existingRoles, ref row);
        SetStatusId(eachRow, existingContactStatus, ref row);
        FillPhones(eachRow, ref row);
        row.StreetAddress = GetAddress(eachRow, 10, this.streetAddressPropAndColumnMap);
        row.OtherAddress = GetAddress(eachRow, 40, this.otherAddressPropAndColumnMap);
        row.PostalAddress = GetAddress(eachRow, 30, this.postalAddressPropAndColumnMap);
        row.BillingAddress = GetAddress(eachRow, 20, this.billingAddressPropAndColumnMap);
        ValidateQboContacts(ref existingCompanyNames, ref existingIndividualNames, ref row);
        if (!string.IsNullOrWhiteSpace(row.UniqueId))
        {
          string formattedUniqueid = row.UniqueId.TrimAndLower();
          if (existingUniqueIds.Contains(formattedUniqueid))
          {
            row.Errors.Add(string.Format(Strings.AnotherContactAlreadyExistsWithSameUniqueId, row.UniqueId));
          }
          else
          {
            existingUniqueIds.Add(formattedUniqueid);
          }
        }

        rows.Add(row);

        if (!string.IsNullOrWhiteSpace(row.SkipOrImport) && row.SkipOrImport.ToLowerInvariant().Contains("skip"))
        {
          row.Skipped = true;
        }
      }

      AssignParentIds(orgId, rows, existingContacts);
      ValidateUniquePersonnelNameForCompany(orgId, rows, existingContacts, existingPersonnels);
      ValidateNestedRecordsLevel(rows);
      SkipAllSuppliersByDefault(rows);
      return rows;
    }

    /// <summary>
    /// Only suppliers without errors are skipped, so supplier rows with errors still show as
    /// errors.
    /// </summary>
    private void SkipAllSuppliersByDefault(List<ImportContactRow> parseResult)
    {
      foreach (var row in parseResult)
      {
        if (row.IsSupplier && row.Errors.Count == 0)
        {
          row.Skipped = true;
        }
      }
    }


    /// <summary>
    /// For QBO rows deeper than the first level, any earlier errors are cleared and replaced with
    /// the single nesting message.
    /// </summary>
    private void ValidateNestedRecordsLevel(List<ImportContactRow> parseResult)
    {
      foreach (var row in parseResult)
      {
        if (row.WorkflowType == QboContactImportWorkflow && row.RecordNestingLevel > 1)
        {
          row.Errors.Clear();
          row.Errors.Add(Strings.OnlyImmediateSubLevelRecordsCanBeImported);
        }
      }
    }

    /// <summary>
    /// Checks personnel rows that have a parent id for name clashes. For a parent id above zero, a
    /// saved personnel of that company with the same trimmed, lower-cased first and last name gives
    /// an error, and the in-job check is skipped. Otherwise another personnel row under the same
    /// parent with the same names gives an error, so both rows of such a pair get it.
    /// </summary>
    private void ValidateUniquePersonnelNameForCompany(long orgId, List<ImportContactRow> parseResult, List<ContactItemForImport> existingContacts, Dictionary<long, List<ContactItemForImport>> companyIdAndPersonnels)
    {
      var groupedByParentIdPersonnels = parseResult.Where(eachParseRecord => eachParseRecord.ContactTypeId == ContactTypeEnum.Personnel.AsId() && eachParseRecord.ParentId.HasValue).GroupBy(eachParseRecord => eachParseRecord.ParentId).Select(grouped => new { ParentId = grouped.Key, Records = grouped.ToList() });
      if (groupedByParentIdPersonnels != null)
      {
        foreach (var grouped in groupedByParentIdPersonnels)
        {
          var parentId = grouped.ParentId;
          foreach (var eachNewPersonnel in grouped.Records)
          {
            if (parentId.HasValue && parentId > 0 && companyIdAndPersonnels.ContainsKey(parentId.Value) && companyIdAndPersonnels[parentId.Value].Where(eachPersonnel => eachPersonnel.FirstName.TrimAndLower() == eachNewPersonnel.PersonFirstName.TrimAndLower() && eachPersonnel.LastName.TrimAndLower() == eachNewPersonnel.PersonLastName.TrimAndLower()).FirstOrDefault() != null)
            {
              eachNewPersonnel.Errors.Add(Strings.FirstAndLastNameCombinationAlreadyExists);
              continue;
            }

            if (grouped.Records.Where(eachRecord => eachRecord.Id != eachNewPersonnel.Id && eachRecord.PersonFirstName.TrimAndLower() == eachNewPersonnel.PersonFirstName.TrimAndLower() && eachRecord.PersonLastName.TrimAndLower() == eachNewPersonnel.PersonLastName.TrimAndLower()).FirstOrDefault() != null)
            {
              eachNewPersonnel.Errors.Add(Strings.FirstAndLastNameCombinationAlreadyExists);
            }
          }
        }
      }
    }

    /// <summary>
    /// Reflects over ImportContactRow on each call and returns the properties marked with an
    /// ExcelColumn attribute; the new instance is made only to get its type.
    /// </summary>
    private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
    {
      var excelColumnType = new ImportContactRow();
      return excelColumnType.GetType().GetProperties().Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
    }

    /// <summary>
    /// Reads a comma-separated role list and matches each name to the organisation's roles, trimmed
    /// and case-insensitively. Example: Client, Unknown adds the Client role id and an error naming
    /// Unknown. A blank cell leaves roles and errors unchanged.
    /// </summary>
    private void SetRoles(DataRow row, List<Bralario.Models.Role> allRoles, ref ImportContactRow importContactRow)
    {
      var allAssignedRoles = row.StringValue(Strings.Roles);
      if (string.IsNullOrWhiteSpace(allAssignedRoles))
      {
        return;
      }

      var roleIds = new List<long>();
      var errors = new List<string>();
      allAssignedRoles.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(t =>
      {
        var role = allRoles.Where(r => r.Name.Trim().ToLower() == t.ToLower().Trim()).FirstOrDefault();
        if (role != null)
        {
          roleIds.Add(role.Id);
        }
        else
        {
          errors.Add(string.Format(Strings.RoleNotFoundAddRoleInSynergySettings, t));
        }
      });

      importContactRow.RoleIds.AddRange(roleIds);
      importContactRow.Errors.AddRange(errors);
    }

    /// <summary>
    /// A blank status takes the organisation's default status name and id when one exists, and
    /// otherwise stays blank with no error. A given status must match a status name or an error
    /// names it.
    /// </summary>
    private void SetStatusId(DataRow row, List<ContactStatus> allStatus, ref ImportContactRow importContactRow)
    {
      if (string.IsNullOrWhiteSpace(importContactRow.Status))
      {
        var defaultStatus = allStatus.Where(s => s.IsDefault).FirstOrDefault();
        if (defaultStatus != null)
        {
          importContactRow.Status = defaultStatus.Name;
          importContactRow.StatusId = defaultStatus.Id;
        }
        return;
      }

      var assignedStatusForImport = importContactRow.Status;
      // The lookup is for the status the row names, ignoring case and surrounding spaces.
      var foundStatus = allStatus.Where(s => s.Name.ToLower() == assignedStatusForImport.Trim().ToLower()).FirstOrDefault();
      if (foundStatus == null)
      {
        importContactRow.Errors.Add(string.Format(Strings.ContactStatusInvalidSetToActiveOrInactive, assignedStatusForImport));
      }
      else
      {
        importContactRow.StatusId = foundStatus.Id;
      }
    }

    /// <summary>
    /// Maps the lower-cased type cell to a contact type; anything other than company, personnel or
    /// individual gives NotSet. When the chosen id is 0, an invalid-type error is added and
    /// ContactTypeId isn't set.
    /// </summary>
    private void SetContactType(DataRow row, ref ImportContactRow importContactRow)
    {
      var assignedContactType = row.StringValue(Strings.ImportContactColumn_Type).ToLower();
      long contactTypeId;
      switch (assignedContactType)
      {
        case "company":
          contactTypeId = (long)ContactTypeEnum.Organisation;
          break;
        case "personnel":
          contactTypeId = (long)ContactTypeEnum.Personnel;
          break;
        case "individual":
          contactTypeId = (long)ContactTypeEnum.Individual;
          break;
        default:
          contactTypeId = (long)ContactTypeEnum.NotSet;
          break;
      }

      if (contactTypeId == 0)
      {
        importContactRow.Errors.Add(string.Format(Strings.InvalidContactType, assignedContactType));
      }
      else
      {
        importContactRow.ContactTypeId = contactTypeId;
      }
    }

    /// <summary>
    /// Checks if title (if any) exists in synergy. If yes, assigns id to Title Id. If no, raise an error.
    /// </summary>
    private void AssignTitle(DataRow row, List<Salutation> allTitles, ref ImportContactRow importContactRow)
    {
      // Titles are compared lower-cased, with the cell trimmed; a match sets SalutationId.
      var assignedTitle = row.StringValue(Strings.ImportContactColumn_PersonTitle);
      if (string.IsNullOrWhiteSpace(assignedTitle))
      {
        // Return as title is not provided against this contact
        return;
      }

      // Else title is provided and search for it in Synergy's all titles
      var foundTitle = allTitles.Where(t => t.Name.ToLowerInvariant() == assignedTitle.Trim().ToLowerInvariant()).FirstOrDefault();
      if (foundTitle == null)
      {
        importContactRow.Errors.Add(string.Format(Strings.PersonTitleXYZDoesNotExistInSynergy, assignedTitle));
      }
      else
      {
        importContactRow.SalutationId = foundTitle.Id;
      }
    }

    /// <summary>
    /// Adds all phones to the phones object
    /// </summary>
    /// <param name="eachRow">The datatable row from an excel file</param>
    /// <param name="importContactRow">The import row whose phones object is populated with info from excel</param>
    private void FillPhones(DataRow eachRow, ref ImportContactRow importContactRow)
    {
      // Every mapped property is set, blanks included, so the row's Phones object is always
      // replaced by a fresh one.
      var phones = new Bralario.Infrastructure.Models.Phones();
      foreach (var pair in phonePropAndColumnMap)
      {
        var phonePropName = pair.Key;
        var columnName = pair.Value;
        string propValue = eachRow.StringValue(columnName);
        phones.GetType().GetProperty(phonePropName).SetValue(phones, propValue);
      }

      importContactRow.Phones = phones;
    }

    /// <summary>
    /// Builds an address of the given type from one column group; each map key names the Address
    /// property to set.
    /// </summary>
    private ContactAddress GetAddress(DataRow eachRow, int addressTypeId, Dictionary<string, string> map)
    {
      var contactAddress = new ContactAddress();
      contactAddress.Address = new Address();
      contactAddress.ContactAddressTypeId = addressTypeId;

      foreach (var pair in map)
      {
        var phonePropName = pair.Key;
        var columnName = pair.Value;
        string propValue = eachRow.StringValue(columnName);

        contactAddress.Address.GetType().GetProperty(phonePropName).SetValue(contactAddress.Address, propValue);
      }
      return contactAddress;
    }

    /// <summary>
    /// MYOB variant of Validate. Only the last name is required for individuals and personnel.
    /// Individuals may carry a company name, because the formatter puts their full name there. A
    /// duplicate company or individual name on a supplier row sets the duplicate flag and message
    /// instead of an error.
    /// </summary>
    private void ValidateMyobContacts(ref List<string> seenCompanyNames, ref List<Tuple<string, string>> seenIndividualNames, ref ImportContactRow importContactRow)
    {
      string formattedPrimaryEmail = importContactRow.Email1.TrimAndLower();
      string formattedSecondaryEmail = importContactRow.Email2.TrimAndLower();
      string formattedTertiaryEmail = importContactRow.Email3.TrimAndLower();
      string formattedQuaternaryEmail = importContactRow.Email4.TrimAndLower();
      List<string> invalidEmailColumnNames = new List<string>();
      // Each email is checked trimmed and lower-cased, and all failing columns are named in one
      // error. Example: a bad Email1 and a bad Email3 give one error listing both columns.
      if (!string.IsNullOrWhiteSpace(formattedPrimaryEmail) && !formattedPrimaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email1);
      }

      if (!string.IsNullOrWhiteSpace(formattedSecondaryEmail) && !formattedSecondaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email2);
      }

      if (!string.IsNullOrWhiteSpace(formattedTertiaryEmail) && !formattedTertiaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email3);
      }

      if (!string.IsNullOrWhiteSpace(formattedQuaternaryEmail) && !formattedQuaternaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email4);
      }

      if (invalidEmailColumnNames.Count > 0)
      {
        importContactRow.Errors.Add(string.Format(Strings.EmailNotValidFormat, string.Join(", ", invalidEmailColumnNames)));
      }

      // If has an @ sign it's super likely to be an email and not a web address. Error in that case.
      if (!string.IsNullOrWhiteSpace(importContactRow.Website.TrimAndLower()) && importContactRow.Website.Contains("@"))
      {
        importContactRow.Errors.Add(Strings.WebsiteNotInValidFormat);
      }

      ValidatePhones(importContactRow);

      // Company requirements
      var contactType = importContactRow.ContactTypeId;
      // Company rows return after their checks, so the person rules below never apply to them.
      if (contactType == (long)ContactTypeEnum.Organisation)
      {
        if (string.IsNullOrWhiteSpace(importContactRow.CompanyName))
        {
          importContactRow.Errors.Add(Strings.CompanyContactsCannotHaveBlankCompanyName);
        }
        else
        {
          string formattedCompanyName = importContactRow.CompanyName.TrimAndLower();
          // seenCompanyNames holds saved company names and those of earlier accepted rows, and
          // each new name is added so later rows clash with it. Example: Acme then acme with
          // spaces around it gives the second row an error, or the duplicate flag if it is a
          // supplier.
          if (seenCompanyNames.Contains(formattedCompanyName))
          {
            if (importContactRow.IsSupplier)
            {
              importContactRow.IsDuplicateInSuccessRecords = true;
              importContactRow.IsDuplicateErrorMessage = Strings.CompanyNamesAreUniqueAlreadyExists;
            }
            else
            {
              importContactRow.Errors.Add(Strings.CompanyNamesAreUniqueAlreadyExists);
            }
          }
          else
          {
            seenCompanyNames.Add(formattedCompanyName);
          }
        }

        // Personnel requirements
        if (!string.IsNullOrWhiteSpace(importContactRow.PersonFirstName) || !string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.FirstAndLastNamesCannotBeEnteredAgainstCompanyRows);
        }

        return;
      }

      // Individual and Personnel requirements
      if (contactType == (long)ContactTypeEnum.Individual || contactType == (long)ContactTypeEnum.Personnel)
      {
        if (!string.IsNullOrWhiteSpace(importContactRow.ABN) || !string.IsNullOrWhiteSpace(importContactRow.TaxReg))
        {
          importContactRow.Errors.Add(Strings.IndividalAndPersonnelContactCannotHaveABNandACN);
        }

        if (!string.IsNullOrWhiteSpace(importContactRow.EmailDomain))
        {
          importContactRow.Errors.Add(Strings.EmailDomainOnlyValidToBeEnteredForCompanyTypeContact);
        }

        if (string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.IndividualAndPersonnelContactsCannotBlankLastName);
        }

        if (contactType == (long)ContactTypeEnum.Individual)
        {
          // Individual requirements
          string formattedFirstName = importContactRow.PersonFirstName.TrimAndLower();
          string formattedLastName = importContactRow.PersonLastName.TrimAndLower();
          if (seenIndividualNames.Where(eachName => eachName.Item1 == formattedFirstName && eachName.Item2 == formattedLastName).Any())
          {
            if (importContactRow.IsSupplier)
            {
              importContactRow.IsDuplicateInSuccessRecords = true;
              importContactRow.IsDuplicateErrorMessage = Strings.FirstAndLastNameCombinationAlreadyExists;
            }
            else
            {
              importContactRow.Errors.Add(Strings.FirstAndLastNameCombinationAlreadyExists);
            }
          }
          else
          {
            seenIndividualNames.Add(new Tuple<string, string>(formattedFirstName, formattedLastName));
          }
        }
      }
    }

    /// <summary>
    /// QBO variant of Validate, with the same checks and the same supplier duplicate handling as
    /// the MYOB variant.
    /// </summary>
    private void ValidateQboContacts(ref List<string> seenCompanyNames, ref List<Tuple<string, string>> seenIndividualNames, ref ImportContactRow importContactRow)
    {
      string formattedPrimaryEmail = importContactRow.Email1.TrimAndLower();
      string formattedSecondaryEmail = importContactRow.Email2.TrimAndLower();
      string formattedTertiaryEmail = importContactRow.Email3.TrimAndLower();
      string formattedQuaternaryEmail = importContactRow.Email4.TrimAndLower();
      List<string> invalidEmailColumnNames = new List<string>();
      if (!string.IsNullOrWhiteSpace(formattedPrimaryEmail) && !formattedPrimaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email1);
      }

      if (!string.IsNullOrWhiteSpace(formattedSecondaryEmail) && !formattedSecondaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email2);
      }

      if (!string.IsNullOrWhiteSpace(formattedTertiaryEmail) && !formattedTertiaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email3);
      }

      if (!string.IsNullOrWhiteSpace(formattedQuaternaryEmail) && !formattedQuaternaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email4);
      }

      if (invalidEmailColumnNames.Count > 0)
      {
        importContactRow.Errors.Add(string.Format(Strings.EmailNotValidFormat, string.Join(", ", invalidEmailColumnNames)));
      }

      // If has an @ sign it's super likely to be an email and not a web address. Error in that case.
      if (!string.IsNullOrWhiteSpace(importContactRow.Website.TrimAndLower()) && importContactRow.Website.Contains("@"))
      {
        importContactRow.Errors.Add(Strings.WebsiteNotInValidFormat);
      }

      ValidatePhones(importContactRow);

      // Company requirements
      var contactType = importContactRow.ContactTypeId;
      if (contactType == (long)ContactTypeEnum.Organisation)
      {
        if (string.IsNullOrWhiteSpace(importContactRow.CompanyName))
        {
          importContactRow.Errors.Add(Strings.CompanyContactsCannotHaveBlankCompanyName);
        }
        else
        {
          string formattedCompanyName = importContactRow.CompanyName.TrimAndLower();
          if (seenCompanyNames.Contains(formattedCompanyName))
          {
            if (importContactRow.IsSupplier)
            {
              importContactRow.IsDuplicateInSuccessRecords = true;
              importContactRow.IsDuplicateErrorMessage = Strings.CompanyNamesAreUniqueAlreadyExists;
            }
            else
            {
              importContactRow.Errors.Add(Strings.CompanyNamesAreUniqueAlreadyExists);
            }
          }
          else
          {
            seenCompanyNames.Add(formattedCompanyName);
          }
        }

        // Personnel requirements
        if (!string.IsNullOrWhiteSpace(importContactRow.PersonFirstName) || !string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.FirstAndLastNamesCannotBeEnteredAgainstCompanyRows);
        }

        return;
      }

      // Individual and Personnel requirements
      if (contactType == (long)ContactTypeEnum.Individual || contactType == (long)ContactTypeEnum.Personnel)
      {
        if (!string.IsNullOrWhiteSpace(importContactRow.ABN) || !string.IsNullOrWhiteSpace(importContactRow.TaxReg))
        {
          importContactRow.Errors.Add(Strings.IndividalAndPersonnelContactCannotHaveABNandACN);
        }

        if (!string.IsNullOrWhiteSpace(importContactRow.EmailDomain))
        {
          importContactRow.Errors.Add(Strings.EmailDomainOnlyValidToBeEnteredForCompanyTypeContact);
        }

        if (string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.IndividualAndPersonnelContactsCannotBlankLastName);
        }

        if (contactType == (long)ContactTypeEnum.Individual)
        {
          // Individual requirements
          string formattedFirstName = importContactRow.PersonFirstName.TrimAndLower();
          string formattedLastName = importContactRow.PersonLastName.TrimAndLower();
          if (seenIndividualNames.Where(eachName => eachName.Item1 == formattedFirstName && eachName.Item2 == formattedLastName).Any())
          {
            if (importContactRow.IsSupplier)
            {
              importContactRow.IsDuplicateInSuccessRecords = true;
              importContactRow.IsDuplicateErrorMessage = Strings.FirstAndLastNameCombinationAlreadyExists;
            }
            else
            {
              importContactRow.Errors.Add(Strings.FirstAndLastNameCombinationAlreadyExists);
            }
          }
          else
          {
            seenIndividualNames.Add(new Tuple<string, string>(formattedFirstName, formattedLastName));
          }
        }
      }
    }

    /// <summary>
    /// Blank values always pass; otherwise the length must not exceed maxLength. With the default
    /// maxLength of 0, any non-blank value fails.
    /// </summary>
    private bool IsLessThanMaxLength(string stringToTest, int maxLength = 0)
    {
      if (string.IsNullOrWhiteSpace(stringToTest))
      {
        return true;
      }

      return stringToTest.Length <= maxLength;
    }

    /// <summary>
    /// Looks up the MaxLength attribute of the named property on the given object and tests that
    /// property's value against it; a property without the attribute yields no error. Example: a
    /// 25-character mobile against a limit of 20 returns the localised too-long message naming
    /// Mobile and 20.
    /// </summary>
    private string ValidatePhonesMaxLength(object instance, string propertyName)
    {
      var matchedProp = instance.GetAttributeFrom<MaxLengthAttribute>(propertyName);
      if (matchedProp == null)
      {
        return null;
      }
      int maxLengthFromAttribute = matchedProp.Item1.Length;
      string fullPhoneNumber = (string)matchedProp.Item2.GetValue(instance);
      if (!IsLessThanMaxLength(fullPhoneNumber, maxLengthFromAttribute))
      {
        if (System.Diagnostics.Debugger.IsAttached)
        {
          // The trace line is written only while a debugger is attached.
          TraceLogger.LogTrace(propertyName + " is " + fullPhoneNumber + ". Should be <" + maxLengthFromAttribute);
        }
        return string.Format(Strings.PhoneNumberGreaterThanMaxLength, propertyName, maxLengthFromAttribute);
      }
      return null;
    }

    /// <summary>
    /// Checks seven phone property names on the row's Phones object; Phone4 to Phone6 aren't in
    /// phonePropAndColumnMap, so FillPhones leaves them at their defaults.
    /// </summary>
    private void ValidatePhones(ImportContactRow importContactRow)
    {
      List<string> phonePropNames = new List<string>() { "Mobile", "Phone", "Phone2", "Phone3", "Phone4", "Phone5", "Phone6" };
      phonePropNames.ForEach(propertyName =>
      {
        var error = ValidatePhonesMaxLength(importContactRow.Phones, propertyName);
        if (error != null)
        {
          importContactRow.Errors.Add(error);
        }
      });
    }

    /// <summary>
    /// Spreadsheet validation, run on each row while parsing. Companies need a unique name and no
    /// person names. Individuals and personnel need first and last names and no ABN, ACN or email
    /// domain; individuals also need no company name and a unique first and last name. Personnel
    /// name clashes are checked later, per parent.
    /// </summary>
    private void Validate(ref List<string> seenCompanyNames, ref List<Tuple<string, string>> seenIndividualNames, ref ImportContactRow importContactRow)
    {
      string formattedPrimaryEmail = importContactRow.Email1.TrimAndLower();
      string formattedSecondaryEmail = importContactRow.Email2.TrimAndLower();
      string formattedTertiaryEmail = importContactRow.Email3.TrimAndLower();
      string formattedQuaternaryEmail = importContactRow.Email4.TrimAndLower();
      List<string> invalidEmailColumnNames = new List<string>();
      if (!string.IsNullOrWhiteSpace(formattedPrimaryEmail) && !formattedPrimaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email1);
      }

      if (!string.IsNullOrWhiteSpace(formattedSecondaryEmail) && !formattedSecondaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email2);
      }

      if (!string.IsNullOrWhiteSpace(formattedTertiaryEmail) && !formattedTertiaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email3);
      }

      if (!string.IsNullOrWhiteSpace(formattedQuaternaryEmail) && !formattedQuaternaryEmail.IsValidEmail())
      {
        invalidEmailColumnNames.Add(Strings.ImportContactColumn_Email4);
      }

      if (invalidEmailColumnNames.Count > 0)
      {
        importContactRow.Errors.Add(string.Format(Strings.EmailNotValidFormat, string.Join(", ", invalidEmailColumnNames)));
      }

      // If has an @ sign it's super likely to be an email and not a web address. Error in that case.
      if (!string.IsNullOrWhiteSpace(importContactRow.Website.TrimAndLower()) && importContactRow.Website.Contains("@"))
      {
        importContactRow.Errors.Add(Strings.WebsiteNotInValidFormat);
      }

      ValidatePhones(importContactRow);

      // Company requirements
      var contactType = importContactRow.ContactTypeId;
      if (contactType == (long)ContactTypeEnum.Organisation)
      {
        if (string.IsNullOrWhiteSpace(importContactRow.CompanyName))
        {
          importContactRow.Errors.Add(Strings.CompanyContactsCannotHaveBlankCompanyName);
        }
        else
        {
          string formattedCompanyName = importContactRow.CompanyName.TrimAndLower();
          if (seenCompanyNames.Contains(formattedCompanyName))
          {
            importContactRow.Errors.Add(Strings.CompanyNamesAreUniqueAlreadyExists);
          }
          else
          {
            seenCompanyNames.Add(formattedCompanyName);
          }
        }

        // Personnel requirements
        if (!string.IsNullOrWhiteSpace(importContactRow.PersonFirstName) || !string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.FirstAndLastNamesCannotBeEnteredAgainstCompanyRows);
        }

        return;
      }

      // Individual and Personnel requirements
      if (contactType == (long)ContactTypeEnum.Individual || contactType == (long)ContactTypeEnum.Personnel)
      {
        if (contactType == (long)ContactTypeEnum.Individual && !string.IsNullOrWhiteSpace(importContactRow.CompanyName))
        {
          importContactRow.Errors.Add(Strings.IndividualTypeContactCannotHaveACompanyName);
        }

        if (!string.IsNullOrWhiteSpace(importContactRow.ABN) || !string.IsNullOrWhiteSpace(importContactRow.TaxReg))
        {
          importContactRow.Errors.Add(Strings.IndividalAndPersonnelContactCannotHaveABNandACN);
        }

        if (!string.IsNullOrWhiteSpace(importContactRow.EmailDomain))
        {
          importContactRow.Errors.Add(Strings.EmailDomainOnlyValidToBeEnteredForCompanyTypeContact);
        }

        // Both names are required here, unlike the MYOB and QBO variants, whose formatters copy a
        // lone first name into the last name.
        if (string.IsNullOrWhiteSpace(importContactRow.PersonFirstName) || string.IsNullOrWhiteSpace(importContactRow.PersonLastName))
        {
          importContactRow.Errors.Add(Strings.ContactsCannotHaveBlankFirstNameOrLastName);
        }

        if (contactType == (long)ContactTypeEnum.Individual)
        {
          // Individual requirements
          string formattedFirstName = importContactRow.PersonFirstName.TrimAndLower();
          string formattedLastName = importContactRow.PersonLastName.TrimAndLower();
          if (seenIndividualNames.Where(eachName => eachName.Item1 == formattedFirstName && eachName.Item2 == formattedLastName).Any())
          {
            importContactRow.Errors.Add(Strings.FirstAndLastNameCombinationAlreadyExists);
          }
          else
          {
            seenIndividualNames.Add(new Tuple<string, string>(formattedFirstName, formattedLastName));
          }
        }
      }
    }

    /// <summary>
    /// Finds a parent for each personnel row by company name, trying in order: a saved company or
    /// individual with that name ignoring case, a company row in this job, then an individual row
    /// whose first and last name joined by a space equal it. A match in the job gives a negative
    /// parent id, plus an error when that row has errors. No match, or a blank company name, adds
    /// an error.
    /// </summary>
    private void AssignParentIds(long organisationId, List<ImportContactRow> rows, List<ContactItemForImport> existingContacts)
    {
      var companyOrIndividualRecords = rows.Where((r) => r.ContactTypeId == ContactTypeEnum.Organisation.AsId() || r.ContactTypeId == ContactTypeEnum.Individual.AsId()).ToList();
      rows.Where((r) => r.ContactTypeId == ContactTypeEnum.Personnel.AsId()).ToList().ForEach((p) =>
      {
        if (string.IsNullOrWhiteSpace(p.CompanyName))
        {
          p.Errors.Add(Strings.CompanyNameIsRequiredForPersonnelInExcel);
          return;
        }

        var matchedContactId = existingContacts.Where((c => (c.ContactTypeId == ContactTypeEnum.Organisation.AsId() || c.ContactTypeId == ContactTypeEnum.Individual.AsId()) && c.Name != null && p.CompanyName != null && p.CompanyName.Trim().ToLowerInvariant() == c.Name.ToLowerInvariant()))
                                                      .FirstOrDefault();

        if (matchedContactId != null)
        {
          p.ParentId = matchedContactId.Id;
        }
        else
        {
          var matchedImportCompanyContact = companyOrIndividualRecords.Where(c => c.ContactTypeId == ContactTypeEnum.Organisation.AsId() && c.CompanyName != null && p.CompanyName != null && c.CompanyName.Trim().ToLowerInvariant() == p.CompanyName.Trim().ToLowerInvariant())
                                                                              .FirstOrDefault();
          if (matchedImportCompanyContact != null)
          {
            p.ParentId = matchedImportCompanyContact.Id;
            if (matchedImportCompanyContact.HasError)
            {
              p.Errors.Add("Cannot import because parent company record " + matchedImportCompanyContact.CompanyName + " has errors.");
            }
            return;
          }

          var matchedImportIndividualContact = companyOrIndividualRecords.Where(i => i.ContactTypeId == ContactTypeEnum.Individual.AsId() && GetIndividualName(i).ToLowerInvariant() == p.CompanyName.Trim().ToLowerInvariant())
                                                                              .FirstOrDefault();
          if (matchedImportIndividualContact != null)
          {
            p.ParentId = matchedImportIndividualContact.Id;
            if (matchedImportIndividualContact.HasError)
            {
              p.Errors.Add("Cannot import because parent individual record " + matchedImportIndividualContact.CompanyName + " has errors.");
            }
            return;
          }

          p.Errors.Add(string.Format(Strings.CompanyWithThisCompanyNameNotFoundInExcel, p.CompanyName));
        }
      });
    }

    /// <summary>
    /// Joins first and last name with a space and trims, treating a null part as empty. Example: Jo
    /// and null give Jo.
    /// </summary>
    private string GetIndividualName(ImportContactRow row)
    {
      return string.Join(" ", new string[] { row.PersonFirstName ?? string.Empty, row.PersonLastName ?? string.Empty }).Trim();
    }

    /// <summary>
    /// Tag naming the import date in the current user's local time, as day/month/year.
    /// </summary>
    private string GetTag()
    {
      return string.Format(Strings.ImportedAtDate, unitOfWork.CurrentUser.UserNow.ToString("dd/MM/yyyy"));
    }

    /// <summary>
    /// Creates a contact from the row and turns on the billing, postal and other addresses only
    /// when they have content. It sets the parent and draws a generated card id when the row has
    /// none and the queue isn't empty. Any exception is caught: the row is marked with an import
    /// error and the message, and null tells the caller that the save failed.
    /// </summary>
    private Contact SaveContact(long organisationId, string tag, ImportContactRow row, Queue<string> uniqueIds, long parentContactId = 0)
    {
      try
      {
        var contact = contactService.CreateNew(organisationId);
        contact = row.CopyToContact(contact);
        // Billing, postal and other each get their own use flag from the copied addresses; the
        // street address has no such flag here.
        contact.UseAddress2 = CanUseAddress(contact.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressTypeEnum.Billing.AsId()).Select(a => a.Address).FirstOrDefault());
        contact.UseAddress3 = CanUseAddress(contact.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressTypeEnum.Postal.AsId()).Select(a => a.Address).FirstOrDefault());
        contact.UseAddress4 = CanUseAddress(contact.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressTypeEnum.Other.AsId()).Select(a => a.Address).FirstOrDefault());
        contact.ParentContactId = parentContactId;
        if (string.IsNullOrWhiteSpace(contact.CardId) && uniqueIds.Count() > 0)
        {
          contact.CardId = uniqueIds.Dequeue();
        }
        contact = contactService.CreateForImport(organisationId, contact, row.RoleIds);
        return contact;
      }
      catch (Exception e)
      {
        row.HasImportError = true;
        row.Errors.Add(e.Message);
        return null;
      }
    }

    /// <summary>
    /// True when the address exists and at least one field is non-blank.
    /// </summary>
    private bool CanUseAddress(Address address)
    {
      return address != null && (
        !string.IsNullOrWhiteSpace(address.Address1) ||
        !string.IsNullOrWhiteSpace(address.Address2) ||
        !string.IsNullOrWhiteSpace(address.Town) ||
        !string.IsNullOrWhiteSpace(address.State) ||
        !string.IsNullOrWhiteSpace(address.ZipCode) ||
        !string.IsNullOrWhiteSpace(address.Country));
    }

    /// <summary>
    /// Empty table for error workbooks. Columns are named after the row's property names, so
    /// CopyRowToTable can fill them by reflection, and carry localised captions for display.
    /// Address1 holds street, Address2 billing, Address3 postal and Address4 other.
    /// </summary>
    private System.Data.DataTable GetEmptyTable()
    {
      var emptyColumns = new Dictionary<string, string>();
      emptyColumns.Add("Errors", Strings.Errors);
      emptyColumns.Add("CompanyName", Strings.ImportContactColumn_CompanyName);
      emptyColumns.Add("PersonTitle", Strings.ImportContactColumn_PersonTitle);
      emptyColumns.Add("PersonFirstName", Strings.ImportContactColumn_PersonFirstname);
      emptyColumns.Add("PersonLastName", Strings.ImportContactColumn_PersonLastName);
      emptyColumns.Add("UniqueId", Strings.ImportContactColumn_UniqueID);
      emptyColumns.Add("ContactTypeName", Strings.ImportContactColumn_Type);
      emptyColumns.Add("Roles", Strings.ImportContactColumn_Roles);
      emptyColumns.Add("TaxReg", Strings.ImportContactColumn_ACN);
      emptyColumns.Add("ABN", Strings.ImportContactColumn_ABN);
      emptyColumns.Add("Website", Strings.ImportContactColumn_Website);
      emptyColumns.Add("EmailDomain", Strings.ImportContactColumn_Emaildomain);
      emptyColumns.Add("Phone", Strings.ImportContactColumn_Phone);
      emptyColumns.Add("Mobile", Strings.ImportContactColumn_Mobilephone);
      emptyColumns.Add("Phone2", Strings.ImportContactColumn_Workphone);
      emptyColumns.Add("Phone3", Strings.ImportContactColumn_Otherphone);
      emptyColumns.Add("Twitter", Strings.ImportContactColumn_TwitterID);
      emptyColumns.Add("SkypeName", Strings.ImportContactColumn_SkypeID);
      emptyColumns.Add("LinkedIn", Strings.ImportContactColumn_LinkedInID);
      emptyColumns.Add("Email1", Strings.ImportContactColumn_Email1);
      emptyColumns.Add("Email2", Strings.ImportContactColumn_Email2);
      emptyColumns.Add("Email3", Strings.ImportContactColumn_Email3);
      emptyColumns.Add("Email4", Strings.ImportContactColumn_Email4);
      emptyColumns.Add("Tags", Strings.ImportContactColumn_Tags);
      emptyColumns.Add("Address1Address1", Strings.ImportContactColumn_Streetaddressaddress1);
      emptyColumns.Add("Address1Address2", Strings.ImportContactColumn_StreetaddressAddress2);
      emptyColumns.Add("Address1Town", Strings.ImportContactColumn_Streetaddresssuburbtown);
      emptyColumns.Add("Address1State", Strings.ImportContactColumn_StreetaddressState);
      emptyColumns.Add("Address1ZipCode", Strings.ImportContactColumn_StreetaddressPostcode);
      emptyColumns.Add("Address1Country", Strings.ImportContactColumn_StreetaddressCountry);
      emptyColumns.Add("Address3Address1", Strings.ImportContactColumn_Postaladdressaddress1);
      emptyColumns.Add("Address3Address2", Strings.ImportContactColumn_PostaladdressAddress2);
      emptyColumns.Add("Address3Town", Strings.ImportContactColumn_Postaladdresssuburbtown);
      emptyColumns.Add("Address3State", Strings.ImportContactColumn_PostaladdressState);
      emptyColumns.Add("Address3ZipCode", Strings.ImportContactColumn_PostaladdressPostcode);
      emptyColumns.Add("Address3Country", Strings.ImportContactColumn_PostaladdressCountry);
      emptyColumns.Add("Address2Address1", Strings.ImportContactColumn_Billingaddressaddress1);
      emptyColumns.Add("Address2Address2", Strings.ImportContactColumn_BillingaddressAddress2);
      emptyColumns.Add("Address2Town", Strings.ImportContactColumn_Billingaddresssuburbtown);
      emptyColumns.Add("Address2State", Strings.ImportContactColumn_BillingaddressState);
      emptyColumns.Add("Address2ZipCode", Strings.ImportContactColumn_BillingaddressPostcode);
      emptyColumns.Add("Address2Country", Strings.ImportContactColumn_BillingaddressCountry);
      emptyColumns.Add("Address4Address1", Strings.ImportContactColumn_Otheraddressaddress1);
      emptyColumns.Add("Address4Address2", Strings.ImportContactColumn_OtheraddressAddress2);
      emptyColumns.Add("Address4Town", Strings.ImportContactColumn_Otheraddresssuburbtown);
      emptyColumns.Add("Address4State", Strings.ImportContactColumn_OtheraddressState);
      emptyColumns.Add("Address4ZipCode", Strings.ImportContactColumn_OtheraddressPostcode);
      emptyColumns.Add("Address4Country", Strings.ImportContactColumn_OtheraddressCountry);

      var table = new System.Data.DataTable();

      foreach (var c in emptyColumns)
      {
        AddColumn(table, c.Key, c.Value);
      }
      return table;
    }

    /// <summary>
    /// Adds a string column under the given name with the localised caption.
    /// </summary>
    private void AddColumn(System.Data.DataTable table, string columnId, string localisedName)
    {
      table.Columns.Add(columnId);
      table.Columns[columnId].Caption = localisedName;
    }

    /// <summary>
    /// Fills one export row. The Errors cell shows Skipped for skipped rows without errors and
    /// otherwise the errors joined by commas. Properties, phones and the four addresses go into the
    /// columns named after them; values with no matching column are dropped, because the string
    /// indexer returns null for unknown names.
    /// </summary>
    private void CopyRowToTable(System.Data.DataTable table, ImportContactRow importRow)
    {
      var properties = this.GetPropertiesWithExcelColumnAttribute();
      DataRow importedRow = table.NewRow();
      if (importRow.Skipped && !importRow.HasError)
      {
        importedRow["Errors"] = Strings.Skipped;
      }
      else if (importRow.Errors != null)
      {
        importedRow["Errors"] = string.Join(",", importRow.Errors);
      }
      foreach (var p in properties)
      {
        var columnObj = table.Columns[p.Name];
        if (columnObj != null)
        {
          importedRow[columnObj] = p.GetValue(importRow);
        }
      }

      if (importRow.Phones != null)
      {
        var phoneProperties = importRow.Phones.GetType().GetProperties();
        foreach (var p in phoneProperties)
        {
          var columnObj = table.Columns[p.Name];
          if (columnObj != null)
          {
            importedRow[columnObj] = p.GetValue(importRow.Phones);
          }
        }
      }

      var addressMap = new Dictionary<string, ContactAddress>();
      addressMap.Add("Address1", importRow.StreetAddress);
      addressMap.Add("Address2", importRow.BillingAddress);
      addressMap.Add("Address3", importRow.PostalAddress);
      addressMap.Add("Address4", importRow.OtherAddress);

      // Address columns are named key plus property, such as Address1Town for the street town.
      foreach (var a in addressMap)
      {
        if (a.Value != null)
        {
          var addressProperties = importRow.StreetAddress.Address.GetType().GetProperties();
          foreach (var p in addressProperties)
          {
            var columnObj = table.Columns[a.Key + p.Name];
            if (columnObj != null)
            {
              importedRow[columnObj] = p.GetValue(a.Value.Address);
            }
          }
        }
      }

      table.Rows.Add(importedRow);
    }

    /// <summary>
    /// MYOB variant of FillCollectionsWithExistingValues that doesn't group personnel by company.
    /// </summary>
    private void FillMyobCollectionsWithExistingValues(List<ContactItemForImport> existingContacts, ref List<string> existingCompanyNames, ref List<Tuple<string, string>> existingIndividualNames, ref List<string> existingUniqueIds)
    {
      foreach (var eachContact in existingContacts)
      {
        if (!string.IsNullOrWhiteSpace(eachContact.CardId))
        {
          existingUniqueIds.Add(eachContact.CardId.TrimAndLower());
        }

        if (eachContact.ContactTypeId == ContactTypeEnum.Organisation.AsId() && !string.IsNullOrWhiteSpace(eachContact.Name))
        {
          var formattedCompanyName = eachContact.Name.TrimAndLower();
          existingCompanyNames.Add(formattedCompanyName);
        }
        else
        {
          var individualName = new Tuple<string, string>(eachContact.FirstName.TrimAndLower(), eachContact.LastName.TrimAndLower());
          if (eachContact.ContactTypeId == ContactTypeEnum.Individual.AsId())
          {
            existingIndividualNames.Add(individualName);
          }
        }
      }
    }

    /// <summary>
    /// Seeds the parse collections from saved contacts. Card ids and company names are stored
    /// trimmed and lower-cased, and individual first and last names as lower-cased pairs. Personnel
    /// are grouped under their parent contact id for ValidateUniquePersonnelNameForCompany.
    /// </summary>
    private void FillCollectionsWithExistingValues(List<ContactItemForImport> existingContacts, ref List<string> existingCompanyNames, ref List<Tuple<string, string>> existingIndividualNames, ref List<string> existingUniqueIds, ref Dictionary<long, List<ContactItemForImport>> orgIdAndPersonnels)
    {
      foreach (var eachContact in existingContacts)
      {
        if (!string.IsNullOrWhiteSpace(eachContact.CardId))
        {
          existingUniqueIds.Add(eachContact.CardId.TrimAndLower());
        }

        if (eachContact.ContactTypeId == ContactTypeEnum.Organisation.AsId() && !string.IsNullOrWhiteSpace(eachContact.Name))
        {
          var formattedCompanyName = eachContact.Name.TrimAndLower();
          existingCompanyNames.Add(formattedCompanyName);
        }
        else
        {
          var individualName = new Tuple<string, string>(eachContact.FirstName.TrimAndLower(), eachContact.LastName.TrimAndLower());
          if (eachContact.ContactTypeId == ContactTypeEnum.Individual.AsId())
          {
            existingIndividualNames.Add(individualName);
          }
          else if (eachContact.ContactTypeId == ContactTypeEnum.Personnel.AsId())
          {
            if (!orgIdAndPersonnels.ContainsKey(eachContact.ParentContactId.Value))
            {
              orgIdAndPersonnels.Add(eachContact.ParentContactId.Value, new List<ContactItemForImport>());
            }
            orgIdAndPersonnels[eachContact.ParentContactId.Value].Add(eachContact);
          }
        }
      }
    }

    /// <summary>
    /// Writes one audit record for the import. The import type comes from a marker inside the job
    /// id, falling back to the Excel workflow. The error count is the failed-row count, and the
    /// skipped count comes from the job statistics.
    /// </summary>
    private void LogImportStatusInAudit(long organisationId, long loggedInUserId, string jobId, ImportContactsResult result)
    {
      var jobStats = this.importContactsRepository.GetJobStatistics<ImportContactRow>(organisationId, loggedInUserId, jobId, JobType);
      var username = userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName);
      var importTypeIndex = ExcelContactImportWorkflow;
      if (jobId.Contains("_XERO_CONTACT_IMPORT"))
      {
        importTypeIndex = XeroContactImportWorkflow;
      }
      else if (jobId.Contains("_MYOB_CONTACT_IMPORT"))
      {
        importTypeIndex = MyobContactImportWorkflow;
      }
      else if (jobId.Contains("_QBO_CONTACT_IMPORT"))
      {
        importTypeIndex = QboContactImportWorkflow;
      }
      var importAuditLogRecord = new ImportAudit()
      {
        AuditDateTime = DateTime.UtcNow,
        ImportTypeId = importTypeIndex,
        JobId = jobId,
        NumberOfErrorRecords = result.FailedRecords.Count(),
        NumberOfImportedRecords = result.ImportedCount,
        NumberOfSkippedRecords = jobStats.SkippedRecordCount,
        OrganisationId = organisationId,
        Tag = result.Tag,
        UserFullname = username,
        Username = unitOfWork.CurrentUser.UserName,
        PathToErrorRecordsFile = result.ResultFileName
      };
      tableUnitOfWork.ImportAudit.Add(importAuditLogRecord);
    }

    /// <summary>
    /// Gives each imported contact the import tag plus its own comma-separated tags, trimmed,
    /// skipping blanks. Example: vip, , north gives the import tag, vip and north, because the
    /// piece holding only a space trims to blank. Tags are committed every hundred and once at the
    /// end.
    /// </summary>
    private void AddTagsToImportedContacts(long organisationId, string tag, List<Contact> contacts)
    {
      int uncomittedSize = 0;
      contacts.ForEach(eachContact =>
      {
        var tags = new List<string>() { tag };
        if (!string.IsNullOrWhiteSpace(eachContact.Tags))
        {
          var excelTags = eachContact.Tags.Split(tagSplitChars, StringSplitOptions.RemoveEmptyEntries).Select(eachTag => eachTag.Trim()).ToList();
          tags.AddRange(excelTags);
        }

        tags.ForEach(eachTag =>
        {
          if (string.IsNullOrWhiteSpace(eachTag))
          {
            return;
          }

          var newTag = new Tag()
          {
            OrganisationId = organisationId,
            ParentTypeId = (long)WellKnownConstants.TagParentType.Contact,
            ParentId = eachContact.Id,
            Text = eachTag
          };
          unitOfWork.Tags.Create(organisationId, newTag);
          if (++uncomittedSize >= commitChunkSize)
          {
            Commit();
            uncomittedSize = 0;
          }
        });
      });
      Commit();
    }

    /// <summary>
    /// Only when rows failed: exports them to a sheet named Contacts, stores the workbook with the
    /// job and returns the stored file name. Otherwise it returns null and stores nothing.
    /// </summary>
    private string UploadErrorExcelToBlob(long organisationId, string jobId, ImportContactsResult importResult)
    {
      DataTable errorDataTable = null;
      if (importResult.FailedRecords != null && importResult.FailedRecords.Count > 0)
      {
        errorDataTable = this.CopyRowsToDatatable(importResult.FailedRecords);
        Data.Excel.Entities.ExcelResponse excelResponse = this.excelProxy.ExportDataTo(errorDataTable, "Contacts");
        return this.importContactsRepository.SaveErrorRecordExcel<ImportContactRow>(organisationId, jobId, JobType, excelResponse.Workbook);
      }
      return null;
    }

    /// <summary>
    /// Saves pending changes and resets the unit of work; each chunk boundary in Import and
    /// AddTagsToImportedContacts goes through here.
    /// </summary>
    private void Commit()
    {
      unitOfWork.SaveChanges();
      unitOfWork.Reset();
    }

    /// <summary>
    /// Generates card ids for the importable rows (not skipped and without errors) that don't have a unique id.
    /// </summary>
    /// <param name="organisationId"></param>
    /// <param name="rowsToImport"></param>
    /// <returns></returns>
    private Queue<string> GetUniqueIds(long organisationId, List<ImportContactRow> rowsToImport)
    {
      var setSkippedOrWithErrorRecordsGone = rowsToImport.Where(r => r.Skipped == false && r.HasError == false);
      var idsForRecordsWithUniqueIds = setSkippedOrWithErrorRecordsGone.Where(r => string.IsNullOrWhiteSpace(r.UniqueId) == false).Select(r => r.UniqueId).ToList();
      // Example: 10 importable rows, 7 of them with unique ids, so 3 card ids are generated from
      // the organisation's card id settings, with the 7 present ids passed along. With nothing to
      // generate, an empty queue is returned and SaveContact dequeues nothing.
      var numberOfIdsToGenerate = setSkippedOrWithErrorRecordsGone.Count() - idsForRecordsWithUniqueIds.Count();
      if (numberOfIdsToGenerate > 0)
      {
        var cardSettings = this.unitOfWork.Organisations.GetConfigurationById(organisationId);
        return new Queue<string>(this.unitOfWork.Contacts.GetMultipleUniqueCardIds(organisationId, cardSettings.CardIdPrefix, cardSettings.CardIdStart, cardSettings.CardIdPadding, cardSettings.CardIdPaddingLength, numberOfIdsToGenerate, idsForRecordsWithUniqueIds));
      }
      else
      {
        return new Queue<string>();
      }
    }

    /// <summary>
    /// Unique ids of rows without errors, whether skipped or not.
    /// </summary>
    private List<string> GetUniqueIdCardIdsInRecords(List<ImportContactRow> rowsToImport)
    {
      return rowsToImport.Where(r => r.HasError == false && string.IsNullOrWhiteSpace(r.UniqueId) == false).Select(r => r.UniqueId).ToList();
    }

    /// <summary>
    /// Makes the given job the organisation's current one and saves its status and error in one
    /// write.
    /// </summary>
    private void SetJobStatusInDb(long organisationId, string jobId, string jobStatus, string error)
    {
      var org = unitOfWork.Organisations.GetById(organisationId);
      org.ImportContactJobId = jobId;
      org.ImportContactJobStatus = jobStatus;
      org.ImportContactJobError = error;
      unitOfWork.SaveChanges();
    }

    /// <summary>
    /// Clears cached entries under this organisation's key prefix; a failure is swallowed, so it
    /// can't fail an import that has already been saved.
    /// </summary>
    private void ClearStatisticsCache(long organisationId)
    {
      try
      {
        Bralario.Infrastructure.ApplicationDataCache.ClearStartsWith(String.Format("auto_organisationid_{0}_", organisationId));
      }
      catch
      {
        // If the clear fails, just move on.
        return;
      }
    }

    /// <summary>
    /// Reads saved contacts page by page, 100 per page, until a page is empty or reports no next
    /// page. Example: 250 contacts take pages 1 to 3, the last holding 50.
    /// </summary>
    private List<ContactItemForImport> GetAllContacts(long organisationId)
    {
      var existingContacts = new List<ContactItemForImport>();
      bool hasNext = true;
      int currentPage = 1;
      int currentPageSize = commitChunkSize;
      while (hasNext)
      {
        var pageResults = this.unitOfWork.Contacts.GetForImport(organisationId, new PagingCriteria
        {
          Page = currentPage,
          PageSize = currentPageSize
        });
        if (pageResults != null && pageResults.Items != null && pageResults.Items.Count > 0)
        {
          existingContacts.AddRange(pageResults.Items.ToList());
          currentPage++;
          if (!pageResults.HasNext)
          {
            hasNext = false;
          }
        }
        else
        {
          hasNext = false;
        }
      }
      return existingContacts;
    }

    /// <summary>
    /// For each company row that also carries a first or last name, adds a personnel copy with the
    /// company-only fields cleared (ABN, ACN, website, unique id, email domain), then clears the
    /// person fields on the company row. New rows are gathered first and added after the loop,
    /// because the query reads the rows lazily and adding during enumeration would change the
    /// collection being read.
    /// </summary>
    private void SplitCompanyRecordsWithPersonnelDetails(System.Data.DataTable tblImportRecords)
    {
      var companyRecords = tblImportRecords.AsEnumerable().Where(eachRow => HasValue(Strings.ImportContactColumn_Type, eachRow) && eachRow[Strings.ImportContactColumn_Type].ToString().TrimAndLower() == "company" && (HasValue(Strings.ImportContactColumn_PersonFirstname, eachRow) || HasValue(Strings.ImportContactColumn_PersonLastName, eachRow)));
      var nList = new List<DataRow>();

      if (companyRecords != null)
      {
        foreach (var drSplitCompanyFields in companyRecords)
        {
          var eachRow = tblImportRecords.NewRow();
          foreach (DataColumn col in tblImportRecords.Columns)
          {
            eachRow[col] = drSplitCompanyFields[col];
          }

          eachRow[Strings.ImportContactColumn_Type] = "personnel";
          eachRow[Strings.ImportContactColumn_ABN] = string.Empty;
          eachRow[Strings.ImportContactColumn_ACN] = string.Empty;
          eachRow[Strings.ImportContactColumn_Website] = string.Empty;
          eachRow[Strings.ImportContactColumn_UniqueID] = string.Empty;
          eachRow[Strings.ImportContactColumn_Emaildomain] = string.Empty;
          nList.Add(eachRow);

          // Cleanup the original record.
          drSplitCompanyFields[Strings.ImportContactColumn_PersonFirstname] = string.Empty;
          drSplitCompanyFields[Strings.ImportContactColumn_PersonLastName] = string.Empty;
          drSplitCompanyFields[Strings.ImportContactColumn_PersonTitle] = string.Empty;
        }

        nList.ForEach(eachRecord =>
        {
          tblImportRecords.Rows.Add(eachRecord);
        });
      }
    }

    /// <summary>
    /// True when the cell is neither DBNull, null nor whitespace.
    /// </summary>
    private bool HasValue(string columnName, DataRow row)
    {
      return !(row[columnName] is DBNull) && row[columnName] != null && !string.IsNullOrWhiteSpace(row[columnName].ToString());
    }

    /// <summary>
    /// Tags are split on commas only.
    /// </summary>
    private static string[] tagSplitChars = new string[] { ",", };
  }
}
