/*
 * Creates, updates, deletes, reads and pages bills and their lines for an organisation, and turns
 * bill lines into transactions on allocation, with every read and write going through the unit of
 * work in _db. Create and Update validate the bill and then each line and disbursement, and the
 * first failed rule throws an Exception with a message. Create stages the bill and its lines and
 * saves them, and only then creates the disbursement transactions that point at those saved lines.
 * Update matches the stored lines and disbursements against the posted lists, deleting what is
 * missing, then saves and reloads the bill. SaveAndAllocate runs Update and allocates when the
 * posted status id is 2, and the read methods fill ContactName, StatusDescription and per-line
 * CanEdit/CanDelete.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Bralario.Business.Common.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    
    /// <summary>
    /// The bill data is shared with the caller: Update and SaveAndAllocate read the posted Bill and
    /// its BillItems, and Create and UpdateBillItems also set BillOptionId on the posted lines.
    /// </summary>
    public class BillsService : Bralario.Infrastructure.Concrete.BaseService, Bralario.Business.Practice.Abstract.IBillsService
    {
        /// <summary>
        /// All repositories and every SaveChanges call go through this unit of work, so work staged
        /// by one helper is written by whichever SaveChanges runs next.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        private INotificationService _notificationService;
        private IPracticeTableContext _table;
        /// <summary>
        /// Used here only to compute Transaction.CanChange, which decides whether a stored
        /// transaction, and the bill line holding it, may be edited.
        /// </summary>
        private ITransactionRepository _transactions;

        #region constructor
        public BillsService(IDatabaseUnitOfWork db, ICurrentUser currentUser, IPracticeTableContext table, INotificationService notificationService, ITransactionRepository transactions)
            : base(currentUser)

        {
            _table = table;
            _db = db;
            _notificationService = notificationService;
            _transactions = transactions;
        }
        #endregion

        /// <summary>
        /// Returns null when no bill matches; otherwise the stored bill comes back with its contact
        /// name, status name and per-line edit and delete flags filled in.
        /// </summary>
        public Bill GetBillById(long organisationId, long id)
        {
            Bill bill = _db.Bills.GetBillById(organisationId, id);
            if (bill != null)
            {
                bill.ContactName = GetContactName(bill.OrganisationId, bill.ContactId);
                BillStatus status = _db.BillStatuses.GetById(bill.StatusId);
                if (status != null)
                {
                    bill.StatusDescription = status.Name;
                }
                else
                {
                    // A StatusId with no matching status row is shown as the localized Open text
                    // rather than left empty.
                    bill.StatusDescription = Strings.Open;
                }

                CheckBillItems(bill);
            }
            return bill;

        }

        /// <summary>
        /// A line is editable and deletable only while every transaction on it can still change.
        /// For example, a line with two transactions where the second has CanChange false ends with
        /// both CanEdit and CanDelete false. A line whose Transactions is null keeps both flags
        /// true.
        /// </summary>
        private void CheckBillItems(Bill bill)
        {
            foreach (BillItem b in bill.BillItems)
            {
                var canEdit = true;
                var canDelete = true;
                if (b.Transactions != null)
                {
                    foreach (Transaction t in b.Transactions)
                    {
                        // CanChange is recomputed here before it is read, so the flags reflect the
                        // transaction's current state rather than whatever was loaded.
                        _transactions.SetTransactionCanChange(t);
                        if (t.CanChange == false)
                        {
                            canDelete = false;
                            canEdit = false;
                        }
                    }
                }

                b.CanEdit = canEdit;
                b.CanDelete = canDelete;
            }
        }

        private string GetContactName(long organisationId, long contactId)
        {
            return _db.Contacts.GetById(contactId).Name;
        }

        /// <summary>
        /// ToList runs the repository query once, so AllocateBillItems works over a fixed set of
        /// lines while it goes on to add transactions.
        /// </summary>
        private List<BillItem> GetUnAllocatedBillItemsByBillId(long organisationId, long billId)
        {
            return _db.BillItems.GetUnAllocatedBillItemsByBillId(organisationId, billId).ToList();
        }

        public long GetBillCount(BillsCriteria criteria)
        {
            return _db.Bills.GetBillCount(criteria);
        }

        /// <summary>
        /// Sets or clears the billed mark on one purchase order item and saves at once; billed
        /// defaults to false, which clears the mark.
        /// </summary>
        private void MarkPurchaseOrderItem(long organisationId, long id, bool billed = false)
        {
            _db.PurchaseOrderItems.MarkUnMarkBilledStatus(organisationId, id, billed);
            _db.SaveChanges();
        }

        /// <summary>
        /// True when the repository counts zero unallocated lines for the bill. A bill with no
        /// lines also counts zero, which is why AllocateBillItems checks for lines first.
        /// </summary>
        public bool BillItemsAreAllAllocatedForBill(Bill bill)
        {
            return _db.Bills.GetUnAllocatedItemCount(bill) == 0;
        }

        /// <summary>
        /// Writes each new transaction id back onto its bill line and saves after every line. A
        /// line that can't be found by its id makes the item access throw.
        /// </summary>
        private void LinkTransactionsToBillItems(List<BillTransaction> billtransactions)
        {
            foreach (BillTransaction billTran in billtransactions)
            {
                BillItem item = _db.BillItems.GetBillItemById(billTran.OrganisationId, billTran.BillItemId);
                item.TransactionId = billTran.TranasactionId;
                _db.BillItems.Update(item);
                _db.SaveChanges();
            }
            _db.SaveChanges();
        }

        /// <summary>
        /// Copies the bill's contact, date, organisation and ids, and the line's coding, units,
        /// value and note, into an intermediate record that AllocateBillItems turns into a
        /// transaction.
        /// </summary>
        private BillTransaction MapBillTransaction(Bill bill, BillItem billItem)
        {

            BillTransaction billTransaction = new BillTransaction();


            // copy from bill
            billTransaction.ContactId = bill.ContactId;

            // copy from bill item
            billTransaction.ProjectId = (long)billItem.ProjectId;
            billTransaction.Group1Id = billItem.Group1Id;
            billTransaction.Tran1Id = billItem.Tran1Id;
            billTransaction.TaxRuleId = billItem.TaxRuleId;
            billTransaction.Units = billItem.Units;
            // Value is the line's UnitAmount passed through its string form, so for example 12.50
            // maps to 12.50.
            billTransaction.Value = decimal.Parse(billItem.UnitAmount.ToString());
            billTransaction.Note = billItem.Notes;
            // RateVariationId is only set when the line has a bill rate; otherwise it keeps its
            // default.
            if (billItem.BillRateId.HasValue)
            {
                billTransaction.RateVariationId = billItem.BillRateId.Value;
            }

            // from bill
            billTransaction.Date = bill.Date;
            billTransaction.OrganisationId = bill.OrganisationId;

            billTransaction.BillId = bill.Id;
            billTransaction.BillItemId = billItem.Id;

            return billTransaction;
        }

        /// <summary>
        /// Changes the status through the repository and saves straight away, so the change doesn't
        /// wait for a later SaveChanges.
        /// </summary>
        private void ChangeBillStatus(Bill bill, long billStatusId)
        {
            _db.Bills.ChangeBillStatus(bill, billStatusId);
            _db.SaveChanges();
        }

        /// <summary>
        /// Marks the bill's allocation as complete and saves straight away.
        /// </summary>
        private void AllocationComplete(Bill bill)
        {
            _db.Bills.SetAllocationComplete(bill);
            _db.SaveChanges();
        }

        /// <summary>
        /// Update runs first, so the stored bill and lines match the posted bill before any
        /// allocation. The switch then reads the caller's StatusId, not the status Update
        /// recomputes on the stored copy. For example, a posted bill with status 2 is allocated
        /// even if Update stored 5. The returned object is the caller's bill, not the reloaded copy
        /// that Update returns.
        /// </summary>
        public Bill SaveAndAllocate(Bill bill)
        {
           
            Update(bill.OrganisationId, bill);

            
                switch (bill.StatusId)
                {
                case 2:
                    AllocateBillItems(bill);
                    break;
                default:
                    break;
            }

            return bill;
            
        }




        /// <summary>
        /// Works in three passes. First it maps every unallocated line that has no TransactionId,
        /// then it adds one allocation-type transaction for each mapped line, and last it links the
        /// new ids back to the lines. The bill is then marked complete only if it has lines and
        /// none are still unallocated.
        /// </summary>
        private void AllocateBillItems(Bill bill)
        {
            List<BillTransaction> billTrans = new List<BillTransaction>();
            foreach (BillItem billItem in GetUnAllocatedBillItemsByBillId(bill.OrganisationId, bill.Id))
            {
                if (billItem.TransactionId == null)
                {
                    billTrans.Add(MapBillTransaction(bill, billItem));
                }
            }

            foreach (BillTransaction billTran in billTrans)
            {
                var tranEntry = new TransactionEntry();
                tranEntry.TransactionTypeId = WellKnownData.AllocateTransactionType.Id;
                tranEntry.RateVariationId = billTran.RateVariationId;
                tranEntry.ContactId = billTran.ContactId;
                tranEntry.ProjectId = billTran.ProjectId;
                tranEntry.Group1Id = billTran.Group1Id;
                tranEntry.Tran1Id = billTran.Tran1Id;
                tranEntry.OrganisationId = billTran.OrganisationId;
                tranEntry.TaxRuleId = billTran.TaxRuleId;
                // SaveAndAllocate has already run validateBill on this same bill through Update,
                // which rejects a null date, so this cast gets a value.
                tranEntry.Date = (DateTime)billTran.Date;
                tranEntry.Note = billTran.Note;
                tranEntry.Units = billTran.Units;
                tranEntry.Value = billTran.Value;
                tranEntry.BillId = billTran.BillId;
                var t = _db.Transactions.Add(tranEntry);
                // Saving after each entry means t.Id is read after that entry's save has run, so
                // the id copied back comes from the stored transaction.
                _db.SaveChanges();
                billTran.TranasactionId = t.Id;

                
            }
            LinkTransactionsToBillItems(billTrans);

            // Without the count check, a bill with no lines would pass the zero-unallocated test
            // and be marked complete.
            if (bill.BillItems.Count() > 0 && BillItemsAreAllAllocatedForBill(bill))
            {
                AllocationComplete(bill);
            }
            
        }

        /// <summary>
        /// Validates the posted bill, copies its header fields onto the stored bill, recomputes the
        /// status, brings the lines and disbursements in line with the posted ones, and saves once.
        /// It returns the result of GetBillById, so the caller gets the contact name, status name
        /// and line flags, not the posted object.
        /// </summary>
        public Bill Update(long organisationId, Bill bill)
        {


            validateBill(bill);


            Bill updatedBill = _db.Bills.GetBillById(organisationId, bill.Id);
            if (updatedBill != null)
            {
                updatedBill.ContactId = bill.ContactId;
                updatedBill.Date = bill.Date;
                updatedBill.StatusId = bill.StatusId;
                updatedBill.Notes = bill.Notes;
                updatedBill.SubTotal = bill.SubTotal;
                updatedBill.Tax = bill.Tax;
                updatedBill.TotalIncTax = bill.TotalIncTax;
                updatedBill.BillNumber = bill.BillNumber;
                updatedBill.DueDate = bill.DueDate;

                updatedBill.ExportToConnect = bill.ExportToConnect;

                updatedBill.IsPaid = bill.IsPaid;
                // Payment details are kept only while the bill is paid. Marking it unpaid clears
                // PaidBy and PaidDate, while PaidNotes is copied either way.
                if (!bill.IsPaid)
                {
                    updatedBill.PaidBy = null;
                    updatedBill.PaidDate = null;
                }
                else
                {
                    updatedBill.PaidBy = bill.PaidBy;
                    updatedBill.PaidDate = bill.PaidDate;
                }

                updatedBill.PaidNotes = bill.PaidNotes;

                updatedBill.IsLocked = bill.IsLocked;

                updatedBill.DisciplineId = bill.DisciplineId;
                updatedBill.CostCentreId = bill.CostCentreId;

                 _db.Bills.Update(updatedBill);
            }
            // This replaces the StatusId copied above with the value from GetBillStatus, so the
            // posted status only survives when it is 4.
            updatedBill.StatusId = GetBillStatus(bill);

            // The posted lines are passed as a list; ToList throws ArgumentNullException if
            // BillItems is null.
            UpdateBillItems(organisationId, bill, bill.BillItems.ToList());

            _db.SaveChanges();

            return GetBillById(organisationId, updatedBill.Id);
        }

        /// <summary>
        /// Stored lines whose Id is missing from the posted list are deleted, together with their
        /// transactions, before the line itself. Each posted line is then validated and either
        /// created (Id 0 with Units above zero) or copied onto the stored line. Money fields are
        /// rounded to two places, half away from zero, so 10.005 becomes 10.01. Every line's
        /// disbursements are then synced by UpdateDisbursementLines.
        /// </summary>
        private void UpdateBillItems(long organisationId, Bill bill, List<BillItem> billItems)
        {
            var savedBillItems = _db.BillItems.GetBillItemsByBillId(organisationId, bill.Id);

            if (billItems == null)
            {
                billItems = new List<BillItem>();
            }

            foreach (var savedItem in savedBillItems)
            {
                // Lines are matched by Id only, so a posted line with Id 0 never matches a stored
                // one and can't protect it from deletion.
                if (billItems.Where(billItem => billItem.Id == savedItem.Id).FirstOrDefault() == null)
                {
                    //then need to remove
                    BillItem itemToDelete = _db.BillItems.GetBillItemById(organisationId, savedItem.Id);

                    if (itemToDelete != null)
                    {
                        //remove the transactions
                        var trans = _db.Transactions.GetAllByBillItemId(organisationId, itemToDelete.Id);
                        foreach (Transaction t in trans)
                        {
                            _db.Transactions.Delete(organisationId, t.Id);
                        }

                        _db.BillItems.Delete(organisationId, itemToDelete.Id);
                    }
                }
            }

            foreach (var item in billItems)
            {
                validateBillItem(item);

                // The caller's BillOptionId is always replaced with 1, so the copy onto the stored
                // line below always writes 1.
                item.BillOptionId = 1;
                // The disbursements are stored under this line: the created one for a new line.
                BillItem storedItem = item;
                // A new line with zero units is not created, and storedItem stays the posted
                // object with Id 0.
                if (item.Id == 0)
                {
                    //need to add
                    if (item.Units > 0)
                    {
                        storedItem = _db.BillItems.Create(organisationId, item, item.BillId);
                    }
                }
                else
                {
                    //to update
                    BillItem savedItem = _db.BillItems.GetBillItemById(organisationId, item.Id);
                    // A posted Id with no stored line is skipped without an error, but its
                    // disbursements are still passed on for syncing.
                    if (savedItem != null)
                    {
                        savedItem.Units = item.Units;
                        savedItem.UnitAmount = Math.Round(item.UnitAmount, 2, MidpointRounding.AwayFromZero);
                        savedItem.Notes = item.Notes;
                        savedItem.PONumber = item.PONumber;
                        savedItem.TaxAmount = Math.Round(item.TaxAmount, 2, MidpointRounding.AwayFromZero);
                        savedItem.TaxRuleId = item.TaxRuleId;
                        savedItem.AmountIncTax = Math.Round(item.AmountIncTax, 2, MidpointRounding.AwayFromZero);
                        savedItem.AmountExTax = Math.Round(item.AmountExTax, 2, MidpointRounding.AwayFromZero);
                        savedItem.PurchaseOrderItemId = item.PurchaseOrderItemId;
                        savedItem.ProjectId = item.ProjectId;
                        savedItem.Group1Id = item.Group1Id;
                        savedItem.Tran1Id = item.Tran1Id;
                        savedItem.BillRateId = item.BillRateId;
                        savedItem.BillOptionId = item.BillOptionId;
                        savedItem.ExpenseTypeId = item.ExpenseTypeId;
                    }
                }

                UpdateDisbursementLines(organisationId, bill, storedItem, item.Transactions);
            }
        }

        /// <summary>
        /// Uses the same pattern as the lines, for one line's transactions. Stored disbursements
        /// missing from the posted list are deleted, new ones with units are created, and existing
        /// ones are updated only when they can still change. Cost is stored as the total: a cost of
        /// 12.50 for 3 units stores 37.50. Each disbursement's date is the bill date with the time
        /// cut off, or today when the bill has no date.
        /// </summary>
        private void UpdateDisbursementLines(long organisationId, Bill bill, BillItem billItem, List<Transaction> disbursements)
        {
            var savedDisbursements = _db.Transactions.GetAllByBillItemId(organisationId, billItem.Id);

            if (disbursements == null)
            {
                disbursements = new List<Transaction>();
            }

            foreach (var savedDisbursement in savedDisbursements)
            {
                // Matching is by transaction Id, so every posted disbursement with Id 0 is treated
                // as new.
                if (disbursements.Where(disbursement => disbursement.Id == savedDisbursement.Id).FirstOrDefault() == null)
                {
                    //then need to remove
                    var disbursementToDelete = _db.Transactions.GetById(organisationId, savedDisbursement.Id);

                    if (disbursementToDelete != null)
                    {
                        _db.Transactions.Delete(organisationId, disbursementToDelete.Id);
                    }
                }
            }

            foreach (var disbursement in disbursements)
            {
                validateDisbursement(disbursement);

                DateTime date;
                if (bill.Date == null)
                {
                    date = DateTime.Now;
                }
                else
                {
                    date = (DateTime)bill.Date;
                }

                if (disbursement.Id == 0)
                {
                    //need to add
                    if (disbursement.Units > 0)
                    {
                        _db.Transactions.Create(organisationId, created =>
                        {
                            created.ProjectId = disbursement.ProjectId;
                            created.OfficeId = disbursement.OfficeId;
                            created.StaffOfficeId = disbursement.StaffOfficeId;
                            // New disbursements always get transaction type 500 and BillId 0; the
                            // link to the bill goes through BillItemId or the BillItem reference.
                            created.TransactionTypeId = 500;
                            created.Date = date.Date;
                            created.Note = billItem.Notes;
                            created.StageId = disbursement.StageId;
                            created.TaskId = disbursement.TaskId;
                            created.RateId = disbursement.RateId;
                            created.Units = disbursement.Units;
                            created.BillItemId = billItem.Id;
                            // A new line has no id until the save, so the disbursement is linked to the line itself.
                            created.BillItem = billItem.Id == 0 ? billItem : null;
                            created.ContactId = bill.ContactId;
                            created.BillId = 0;
                            created.ExpenseTypeId = billItem.ExpenseTypeId;
                            created.EnteredTaxRuleId = billItem.TaxRuleId;
                            created.Cost = disbursement.Cost * disbursement.Units;
                        });
                    }
                }
                else
                {
                    //to update
                    var storedDisbursement = _db.Transactions.GetById(organisationId, disbursement.Id);
                    // CanChange is computed only for a disbursement that exists, and is then
                    // checked next.
                    if (storedDisbursement != null)
                    {
                        _transactions.SetTransactionCanChange(storedDisbursement);
                    }

                    // A disbursement that can no longer change is left as stored, and the posted
                    // values for it are dropped without an error.
                    if (storedDisbursement != null && storedDisbursement.CanChange)
                    {
                        _db.Transactions.Update(organisationId, disbursement.Id, false, editItem =>
                        {
                            editItem.ProjectId = disbursement.ProjectId;
                            editItem.OfficeId = disbursement.OfficeId;
                            editItem.StaffOfficeId = disbursement.StaffOfficeId;
                            editItem.Date = date.Date;
                            editItem.Note = billItem.Notes;
                            editItem.StageId = disbursement.StageId;
                            editItem.TaskId = disbursement.TaskId;
                            editItem.RateId = disbursement.RateId;
                            editItem.Units = disbursement.Units;
                            editItem.ContactId = bill.ContactId;
                            editItem.ExpenseTypeId = billItem.ExpenseTypeId;
                            editItem.EnteredTaxRuleId = billItem.TaxRuleId;
                            editItem.Cost = disbursement.Cost * disbursement.Units;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Status 4 is kept as it is. Any other bill becomes 3 when paid, and otherwise 5 when
        /// total line units equal total disbursed units, or 2 when they don't. For example, lines
        /// of 3 and 2 units with disbursements of 2+1 and 2 give 5 = 5, so 5; disbursing only 4
        /// gives 2. A bill with no lines sums 0 = 0 and gets 5.
        /// </summary>
        private long GetBillStatus(Bill bill)
        {
            long statusId = bill.StatusId;
            if (bill.StatusId != 4)
            {
                statusId = 2;
                if (bill.IsPaid)
                {
                    statusId = 3;
                }
                else
                {
                    decimal totBillUnits = bill.BillItems.Sum(item => item.Units);
                    // Each line's disbursed units are summed first and those sums are then added
                    // together. A line with a null or empty Transactions list adds 0.
                    decimal totDisbursedUnits = bill.BillItems.Select(item => new { DisbursedCount = item.Transactions == null ? 0 : item.Transactions.Sum(transaction => transaction.Units) })
                                                         .ToList().Sum(line => line.DisbursedCount);
                    
                    if (totBillUnits == totDisbursedUnits)
                    {
                        statusId = 5;
                    }
                }

            }

            return statusId;
        }

        /// <summary>
        /// A missing bill throws a plain Exception. A bill whose status is not the default status
        /// throws ValidationException and is kept. Only a bill still in the default status is
        /// deleted and saved.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            Bill bill = _db.Bills.GetBillById(organisationId, id);

            if (bill == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
           
            if (bill.StatusId != _db.BillStatuses.GetDefault().Id)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(String.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.Bill));
            }
            _db.Bills.Delete(organisationId, bill.Id);
            _db.SaveChanges();
        }

        /// <summary>
        /// Creates a new bill
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="bill">the bill to create</param>
        /// <returns></returns>
        public Bill Create(long organisationId, Bill bill)
        {
            // Validation runs before anything is staged. A line is only validated inside the
            // create lambda, so a bad line stops the whole bill before the first SaveChanges.
            validateBill(bill);

            // Collects disbursements while lines are staged. Each one keeps a reference to its new
            // line object, so after the first save it can reach the line's Id and bill.
            List<Transaction> transactionsList = new List<Transaction>();

            // Lines with zero units are validated but not created, and their disbursements are
            // dropped with them. A blank line, with no notes and zero units, still has to pass the
            // expense type and tax rule checks.
            var createdBill = _db.Bills.Create(organisationId, newBill =>
            {
                newBill.ContactId = bill.ContactId;
                newBill.Date = bill.Date;
                newBill.OrganisationId = organisationId;
                newBill.StatusId = bill.StatusId;
                // Header totals are rounded to two places, half away from zero; for example 99.995
                // becomes 100.00.
                newBill.SubTotal = Math.Round(bill.SubTotal, 2, MidpointRounding.AwayFromZero);
                newBill.Tax = Math.Round(bill.Tax, 2, MidpointRounding.AwayFromZero);
                newBill.TotalIncTax = Math.Round(bill.TotalIncTax, 2, MidpointRounding.AwayFromZero);
                newBill.Notes = bill.Notes;
                newBill.BillItems = new List<BillItem>();
                newBill.BillNumber = bill.BillNumber;
                newBill.ExportToConnect = bill.ExportToConnect;
                newBill.DueDate = bill.DueDate;
                newBill.IsLocked = bill.IsLocked;

                newBill.IsPaid = bill.IsPaid;
                newBill.CostCentreId = bill.CostCentreId;
                newBill.DisciplineId = bill.DisciplineId;
                if (!bill.IsPaid)
                {
                    newBill.PaidBy = null;
                    newBill.PaidDate = null;
                }
                else
                {
                    newBill.PaidBy = bill.PaidBy;
                    newBill.PaidDate = bill.PaidDate;
                }

                newBill.PaidNotes = bill.PaidNotes;

                foreach (var item in bill.BillItems)
                {
                    validateBillItem(item);

                    item.BillOptionId = 1;
                    // Only lines with units become stored lines and are added to the new bill's
                    // BillItems.
                    if (item.Units > 0)
                    {
                        var temBillItem = _db.BillItems.Create(organisationId, newBillItem =>
                        {
                            newBillItem.OrganisationId = organisationId;
                            newBillItem.Units = item.Units;
                            newBillItem.UnitAmount = Math.Round(item.UnitAmount, 2, MidpointRounding.AwayFromZero);
                            newBillItem.Notes = item.Notes;
                            newBillItem.PONumber = item.PONumber;
                            newBillItem.TaxAmount = Math.Round(item.TaxAmount, 2, MidpointRounding.AwayFromZero);
                            newBillItem.TaxRuleId = item.TaxRuleId;
                            newBillItem.AmountIncTax = Math.Round(item.AmountIncTax, 2, MidpointRounding.AwayFromZero);
                            newBillItem.AmountExTax = Math.Round(item.AmountExTax, 2, MidpointRounding.AwayFromZero);
                            newBillItem.PurchaseOrderItemId = item.PurchaseOrderItemId;
                            newBillItem.ProjectId = item.ProjectId;
                            newBillItem.Group1Id = item.Group1Id;
                            newBillItem.Tran1Id = item.Tran1Id;
                            newBillItem.BillRateId = item.BillRateId;
                            newBillItem.BillOptionId = item.BillOptionId;
                            newBillItem.ExpenseTypeId = item.ExpenseTypeId;

                            // disbursements are created after the bill has been created
                            foreach (var disbursement in item.Transactions ?? new List<Transaction>())
                            {
                                validateDisbursement(disbursement);

                                if (disbursement.Units > 0)
                                {
                                    // Cost here is already per-unit cost times units. The second
                                    // pass copies this Cost as it is, so the stored value is
                                    // multiplied only once: 4 units at 5.00 store 20.00.
                                    transactionsList.Add(new Transaction()
                                    {
                                        ProjectId = disbursement.ProjectId,
                                        OfficeId = disbursement.OfficeId,
                                        StaffOfficeId = disbursement.StaffOfficeId,
                                        TransactionTypeId = 500,
                                        Date = bill.Date.GetValueOrDefault(DateTime.Now).Date,
                                        Note = newBillItem.Notes,
                                        StageId = disbursement.StageId,
                                        TaskId = disbursement.TaskId,
                                        RateId = disbursement.RateId,
                                        Units = disbursement.Units,
                                        BillItem = newBillItem,
                                        ContactId = bill.ContactId,
                                        BillId = 0,
                                        ExpenseTypeId = newBillItem.ExpenseTypeId,
                                        EnteredTaxRuleId = newBillItem.TaxRuleId,
                                        Cost = disbursement.Cost * disbursement.Units
                                    });
                                }
                            }
                        });

                        newBill.BillItems.Add(temBillItem);
                    }
                }
            });

            // This first save writes the bill and its lines, so their ids exist before the
            // disbursements that point at them are created.
            _db.SaveChanges();

            // disbursements are created after the bill has been created
            transactionsList.ForEach(disbursement =>
            {
                // Each disbursement takes its line id, notes, expense type and tax rule from the
                // saved line, and its contact and date from that line's Bill.
                _db.Transactions.Create(organisationId, created =>
                {
                    created.ProjectId = disbursement.ProjectId;
                    created.OfficeId = disbursement.OfficeId;
                    created.StaffOfficeId = disbursement.StaffOfficeId;
                    created.TransactionTypeId = 500;
                    created.Date = disbursement.BillItem.Bill.Date.GetValueOrDefault(DateTime.Now).Date;
                    created.Note = disbursement.BillItem.Notes;
                    created.StageId = disbursement.StageId;
                    created.TaskId = disbursement.TaskId;
                    created.RateId = disbursement.RateId;
                    created.Units = disbursement.Units;
                    created.BillItemId = disbursement.BillItem.Id;
                    created.ContactId = disbursement.BillItem.Bill.ContactId;
                    created.BillId = 0;
                    created.ExpenseTypeId = disbursement.BillItem.ExpenseTypeId;
                    created.EnteredTaxRuleId = disbursement.BillItem.TaxRuleId;
                    created.Cost = disbursement.Cost;
                });
            });
            // The second save writes the disbursements, and the bill is then reloaded so the
            // returned copy carries the names and line flags.
            _db.SaveChanges();

            return GetBillById(organisationId, createdBill.Id);
        }

        /// <summary>
        /// Checks run in order and the first failure throws an Exception with a localized message.
        /// A contact id of 0, a blank bill number, or a bill date that is null or MinValue is
        /// rejected. A due date of MinValue, or one earlier than the bill date (for example due on
        /// the 9th for a bill dated the 10th), is rejected. A null cost centre or discipline is
        /// rejected too.
        /// </summary>
        private void validateBill(Bill bill)
        {
            if (bill.ContactId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Contact));
            }

            if (string.IsNullOrWhiteSpace(bill.BillNumber))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.BillNumber));
            }

            if ((bill.Date == null) || (bill.Date == DateTime.MinValue))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.BillDate));
            }

            if (bill.DueDate == DateTime.MinValue)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.DueDate));
            }

            if (bill.DueDate < bill.Date)
            {
                throw new Exception(string.Format(Strings.ABCCannotBeEarlierThatXYZ, Strings.DueDate, Strings.BillDate));
            }

            if (bill.CostCentreId == null)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.CostCentre));
            }

            if (bill.DisciplineId == null)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Discipline));
            }
        }

        /// <summary>
        /// Notes and units must agree: a line with units needs notes, and a line with notes needs
        /// non-zero units and a non-zero unit amount. Disbursed units may not exceed line units; a
        /// 4-unit line with disbursements of 3 and 2 throws. Every line, blank or not, needs an
        /// expense type other than null or 0 and a TaxRuleId other than 0.
        /// </summary>
        private void validateBillItem(BillItem billItem)
        {
            if ((string.IsNullOrWhiteSpace(billItem.Notes)) && (billItem.Units > 0))
            {
                throw new Exception("Bill line description is required.");
            }

            if ((!string.IsNullOrWhiteSpace(billItem.Notes)) &&  billItem.Units == 0)
            {
                throw new Exception("Bill line units cannot be zero.");
            }
            if ((!string.IsNullOrWhiteSpace(billItem.Notes)) && billItem.UnitAmount == 0)
            {
                throw new Exception("Bill line unit value cannot be zero.");
            }
            if (billItem.Transactions != null)
            {
                if (billItem.Units < billItem.Transactions.Sum(tran => tran.Units))
                {
                    throw new Exception("Total disbursed units cannot be greater than bill line units.");
                }
            }

            if ((billItem.ExpenseTypeId == null) || (billItem.ExpenseTypeId == 0))
            {
                throw new Exception("Bill line expense type is required.");
            }

            if (billItem.TaxRuleId == 0)
            {
                throw new Exception("Tax rule is required.");
            }
        }

        /// <summary>
        /// Each disbursement needs non-zero project, stage and rate ids and more than zero units;
        /// the first check that fails throws an Exception with its message.
        /// </summary>
        private void validateDisbursement(Transaction disbursement)
        {
            if (disbursement.ProjectId == 0)
            {
                throw new Exception("Project is required for all disbursement lines");
            }

            if (disbursement.StageId == 0)
            {
                throw new Exception("Stage is required for all disbursement lines");
            }

            if (disbursement.RateId == 0)
            {
                throw new Exception("Rate is required for all disbursement lines");
            }

            if (disbursement.Units <= 0)
            {
                throw new Exception("Disbursed units must be greater than zero");
            }
        }

        /// <summary>
        /// Pages bills through the repository and fills each bill's contact name and status name,
        /// with one contact lookup and one status lookup per bill. Line CanEdit/CanDelete flags are
        /// not computed here.
        /// </summary>
        public IPagingList<Bill> GetPagedBills(BillsCriteria criteria)
        {
            IPagingList<Bill> page = _db.Bills.GetPagedBills(criteria);


            foreach (var bill in page.Items)
            {
                //get contact and status
                bill.ContactName = GetContactName(bill.OrganisationId, bill.ContactId);
                var status = _db.BillStatuses.GetById(bill.StatusId);
                if (status != null)
                {
                    bill.StatusDescription = status.Name;
                }
                else
                {
                    // As in GetBillById, a status id with no matching row is shown as the
                    // localized Open text.
                    bill.StatusDescription = Strings.Open;
                }
            }

            return page;
        }

        public List<BillStatus> GetBillStatuses()
        {
            return _db.BillStatuses.GetAll().ToList();
        }

        public BillStatus GetBillStatusById(long id)
        {
            return _db.BillStatuses.GetById(id);
        }

        public List<BillOption> GetBillOptions()
        {
            // Bill options are returned sorted by Name; bill statuses above keep the repository's
            // order.
            return _db.BillOptions.GetAll().OrderBy(a => a.Name).ToList();
        }

        public BillOption GetBillOptionById(long id)
        {
            return _db.BillOptions.GetById(id);
        }




    }
}
