namespace Bralario.Business.Practice
{
    /// <summary>
    /// Ids of the kinds of contact address (the ContactAddressTypes rows: 10 home, 20 work, 30
    /// postal, 40 other).
    /// </summary>
    public enum ContactAddressTypes
    {
        Home = 10,
        Work = 20,
        Postal = 30,
        Other = 40
    }

    /// <summary>
    /// The same contact address ids under the names the contact import gives them: the second
    /// (work) address is the billing one.
    /// </summary>
    public enum ContactAddressTypeEnum
    {
        Billing = 20,
        Postal = 30,
        Other = 40
    }

    /// <summary>
    /// Address type ids; every contact address is stored with the common one (10).
    /// </summary>
    public enum AddressTypes
    {
        Common = 10
    }

    /// <summary>
    /// Side of an accounting contact that a ConnectImportContactMappings row maps (its
    /// ContactType); 0 is left for "not set".
    /// </summary>
    public enum ConnectIntegrationContactType
    {
        Customer = 1,
        Supplier = 2
    }

    /// <summary>
    /// Security level given to a project's portal documents folder when it is first created,
    /// the same level 1 as the other places that create it.
    /// </summary>
    public enum FolderClassification
    {
        Correspondence = 1
    }

    /// <summary>
    /// Prebilling choice of an invoice stage (InvoiceStage.PrebillingOption): 1 bills only what
    /// was prebilled before, 2 creates a new prebill from the stage's work in range.
    /// </summary>
    public enum InvoiceStagePreBillingOption
    {
        PreviousPrebillingOnly = 1,
        CreateNew = 2
    }

    /// <summary>
    /// Fee type of a stage in a project snapshot (ProjectSnapshotStage.ProjectFeeTypeId): a
    /// progressive stage is billed by how far the work is complete, as percent-of-contract
    /// stages are (fee type 10).
    /// </summary>
    public enum ProjectStageFeeType
    {
        Progressive = 10
    }
}
