/*
 * Maps documents both ways between the application's StdConnect models and the SDK's Bill,
 * CreditMemo, Line, Item and PaymentMethod types. Outgoing converters build SDK objects and set
 * each matching Specified flag, because XML serialization leaves out a value whose flag is false;
 * QboBillToBill calls QboBillLineToLine once per bill line. Incoming converters copy SDK fields
 * back, logging or blanking missing references instead of failing. For US companies the invoice
 * and credit line converters pick the tax code from the line's tax amount and write it back onto
 * the caller's line objects. Address fields mostly turn null into an empty string.
 */
namespace Bralario.Data.QBO.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Intuit.Ipp.Core;
    using Intuit.Ipp.Data;
    using Item = Intuit.Ipp.Data.Item;
    using Bill = Intuit.Ipp.Data.Bill;
    using Intuit.Ipp.DataService;
    using Intuit.Ipp.Exception;
    using Intuit.Ipp.QueryFilter;
    using Abstract;
    using Entities;
    using Infrastructure;
    using Infrastructure.Utilities;
    using Newtonsoft.Json.Linq;
    using Bralario.Models;
    using Bralario.Models.Abstract;
    using Exception = System.Exception;

    public partial class QboProvider : IStdConnectProvider,
        IConnectProvider<StdConnectInvoice, StdConnectCredit, StdConnectInvoiceLineItem, StdConnectItem, StdConnectContact,
            StdConnectPayment, StdConnectTaxCode, QboPaymentLineItem, QboValidationError, StdConnectAccount, StdConnectClass,
            StdConnectBill, QboBillLine, StdConnectSupplier, Entities.Wiise.CustomerPaymentJournal>
    {
        /// <summary>
        /// Converts an application invoice line into a service Line. A SalesItemLineDetail is
        /// attached even when the line is DescriptionOnly, and qboCountry decides how the tax code
        /// is chosen.
        /// </summary>
        private Line QboLineToLine(StdConnectInvoiceLineItem qboInvoiceLine, string qboCountry)
        {
            // ItemRef is set only for a line that is not description-only, has a LineItem, and
            // whose Id parses to a nonzero number; a null, empty or non-numeric Id makes
            // long.Parse throw. For a US company the tax code name and Value are both NON when
            // SynergyTaxAmount is exactly zero and TAX otherwise. The assignments inside the
            // expression also store that code in the input line's QboTaxCode and QboTaxCodeId, so
            // a line taxed 0.00 leaves with both set to NON. Other countries send the line's own
            // code unchanged.
            var line = new Line()
            {
                DetailType =
                    qboInvoiceLine.DescriptionOnly ? LineDetailTypeEnum.DescriptionOnly : LineDetailTypeEnum.SalesItemLineDetail,
                DetailTypeSpecified = true,
                Description = qboInvoiceLine.Name,
                Amount = qboInvoiceLine.NetAmount,
                AmountSpecified = true,
                AnyIntuitObject = new SalesItemLineDetail
                {
                    ItemRef = qboInvoiceLine.DescriptionOnly == false && qboInvoiceLine.LineItem!=null && long.Parse(qboInvoiceLine.LineItem.Id) != 0
                        ? new ReferenceType
                        {
                            type = objectNameEnumType.Item.ToString(),
                            Value = qboInvoiceLine.LineItem.Id
                        }
                        : null,
                    ClassRef = new ReferenceType
                    {
                        name = qboInvoiceLine.ClassName,
                        Value = qboInvoiceLine.ClassId
                    },
                    AnyIntuitObject = qboInvoiceLine.UnitPrice,
                    ItemElementName = ItemChoiceType.UnitPrice,
                    Qty = qboInvoiceLine.Qty,
                    QtySpecified = true,
                    TaxCodeRef = new ReferenceType
                    {
                        name = qboCountry == "US" ? (qboInvoiceLine.SynergyTaxAmount == decimal.Zero ? qboInvoiceLine.QboTaxCode = "NON" : qboInvoiceLine.QboTaxCode = "TAX") : qboInvoiceLine.QboTaxCode,
                        Value = qboCountry == "US" ? (qboInvoiceLine.SynergyTaxAmount == decimal.Zero ? qboInvoiceLine.QboTaxCodeId = "NON" : qboInvoiceLine.QboTaxCodeId = "TAX") : qboInvoiceLine.QboTaxCodeId
                    }
                }
            };

            // UnitPrice travels in the detail's AnyIntuitObject, and ItemElementName tells the
            // serializer which choice it holds. Qty is always marked specified, so a zero quantity
            // is still sent, and ClassRef is created even when ClassName and ClassId are null.
            return line;
        }

        /// <summary>
        /// Builds the application bill from a service Bill. TotalIncTax is taken from TotalAmt,
        /// which is the bill total rather than the amount still owing.
        /// </summary>
        private StdConnectBill BillToQboBill(Bill bill)
        {
            // Both branches of each date ternary give the same value, so TxnDate and DueDate are
            // copied unchanged and an unset date stays MinValue. A bill without VendorRef gets an
            // empty vendor id and name, a missing BillEmail leaves BillToEmail null, and an empty
            // DocNumber becomes null.
            var qboBill = new StdConnectBill()
            {
                QboId = bill.Id,
                SynergyBillNumber = string.IsNullOrEmpty(bill.DocNumber) ? null : bill.DocNumber,
                TxnDate = bill.TxnDate == DateTime.MinValue ? DateTime.MinValue : bill.TxnDate,
                DueDate = bill.DueDate == DateTime.MinValue ? DateTime.MinValue : bill.DueDate,
                QboVendorId = bill.VendorRef == null ? "" : bill.VendorRef.Value,
                QboVendorName = bill.VendorRef == null ? "" : bill.VendorRef.name,
                BillToEmail = bill.BillEmail?.Address,
                TotalIncTax = bill.TotalAmt
            };

            // BillLines is always a list; it stays empty when the bill has no lines or none of
            // them is item-based.
            qboBill.BillLines = new List<QboBillLine>();

            // Add line items
            if (bill.Line != null && bill.Line.Count() > 0)
            {
                // Only ItemBasedExpenseLineDetail lines are read. Lines with any other detail type
                // are dropped from the converted bill.
                var itemsLineDetail = bill.Line.Where(a => a.DetailType == LineDetailTypeEnum.ItemBasedExpenseLineDetail).ToList();
                foreach (var lineDetail in itemsLineDetail)
                {
                    var billLine = new QboBillLine();
                    // The detail is cast directly, so an object of another type throws
                    // InvalidCastException. Only a null AnyIntuitObject leads to the logging
                    // branch below.
                    var itemBasedExpenseLineDetail = (ItemBasedExpenseLineDetail)lineDetail.AnyIntuitObject;
                    if (itemBasedExpenseLineDetail != null)
                    {
                        // Each missing-reference case only logs and leaves LineItem null. The line
                        // is still added with its description, amount, price and quantity.
                        if (itemBasedExpenseLineDetail.ItemRef == null)
                        {
                            TraceLogger.LogTrace(
                                "qbo-" + this._organisationUser.Username +
                                " -> BillToQboBill() -> itemBasedExpenseLineDetail.ItemRef is null");
                        }
                        else if (string.IsNullOrWhiteSpace(itemBasedExpenseLineDetail.ItemRef.Value))
                        {
                            TraceLogger.LogTrace(
                                "qbo-" + this._organisationUser.Username +
                                " -> BillToQboBill() -> itemBasedExpenseLineDetail.ItemRef.Value is null");
                        }
                        else if (string.IsNullOrWhiteSpace(itemBasedExpenseLineDetail.ItemRef.name))
                        {
                            TraceLogger.LogTrace(
                                "qbo-" + this._organisationUser.Username +
                                " -> BillToQboBill() -> itemBasedExpenseLineDetail.ItemRef.name is null");
                        }
                        else
                        {
                            // A LineItem is made only when the reference has both a non-blank
                            // Value and a non-blank name. The checks run in order, so only the
                            // first missing part is logged.
                            billLine.LineItem = new StdConnectItem
                            {
                                Id = itemBasedExpenseLineDetail.ItemRef.Value,
                                Name = itemBasedExpenseLineDetail.ItemRef.name
                            };
                        }
                    }
                    else
                    {
                        TraceLogger.LogTrace(
                            "qbo-" + this._organisationUser.Username +
                            " -> BillToQboBill() -> itemBasedExpenseLineDetail is null");
                    }

                    // Description and amount are copied for every item-based line, even one whose
                    // detail is null.
                    billLine.Description = lineDetail.Description;
                    billLine.TotalAmount = lineDetail.Amount;
                    // Price and quantity are only read when the line detail is present.
                    if (itemBasedExpenseLineDetail != null && itemBasedExpenseLineDetail.AnyIntuitObject != null)
                    {
                        // Convert.ToDecimal accepts the boxed decimal or numeric value the SDK
                        // holds in this choice field.
                        billLine.UnitPrice = Convert.ToDecimal(itemBasedExpenseLineDetail.AnyIntuitObject);
                    }

                    if (itemBasedExpenseLineDetail != null)
                    {
                        // Qty is copied whenever the detail exists, even when its price object is
                        // null and UnitPrice keeps its default.
                        billLine.Qty = itemBasedExpenseLineDetail.Qty;
                    }

                    // Converted lines keep the order they had in bill.Line.
                    qboBill.BillLines.Add(billLine);
                }
            }

            // Addresses are only copied when they are present. Each null field becomes "", so
            // callers see empty strings rather than nulls.
            if (bill.RemitToAddr != null)
            {
                // BillingAddress is filled from RemitToAddr, matching QboBillToBill, which sends
                // BillingAddress back as RemitToAddr. The fields are written into the existing
                // BillingAddress object and this method never creates one, so the new
                // StdConnectBill must already hold one.
                qboBill.BillingAddress.City = bill.RemitToAddr.City == null ? "" : bill.RemitToAddr.City;
                qboBill.BillingAddress.Country = bill.RemitToAddr.Country == null ? "" : bill.RemitToAddr.Country;
                qboBill.BillingAddress.Countrycode = bill.RemitToAddr.CountryCode == null ? "" : bill.RemitToAddr.CountryCode;
                qboBill.BillingAddress.AddressLine1 = bill.RemitToAddr.Line1 == null ? "" : bill.RemitToAddr.Line1;
                qboBill.BillingAddress.AddressLine2 = bill.RemitToAddr.Line2 == null ? "" : bill.RemitToAddr.Line2;
                qboBill.BillingAddress.AddressLine3 = bill.RemitToAddr.Line3 == null ? "" : bill.RemitToAddr.Line3;
                qboBill.BillingAddress.AddressLine4 = bill.RemitToAddr.Line4 == null ? "" : bill.RemitToAddr.Line4;
                qboBill.BillingAddress.AddressLine5 = bill.RemitToAddr.Line5 == null ? "" : bill.RemitToAddr.Line5;
                qboBill.BillingAddress.PostalCode = bill.RemitToAddr.PostalCode == null ? "" : bill.RemitToAddr.PostalCode;
            }

            if (bill.ShipAddr != null)
            {
                // ShipToAddress is filled in place in the same way, and when ShipAddr is null it
                // keeps the values the new StdConnectBill gave it.
                qboBill.ShipToAddress.City = bill.ShipAddr.City == null ? "" : bill.ShipAddr.City;
                qboBill.ShipToAddress.Country = bill.ShipAddr.Country == null ? "" : bill.ShipAddr.Country;
                qboBill.ShipToAddress.Countrycode = bill.ShipAddr.CountryCode == null ? "" : bill.ShipAddr.CountryCode;
                qboBill.ShipToAddress.AddressLine1 = bill.ShipAddr.Line1 == null ? "" : bill.ShipAddr.Line1;
                qboBill.ShipToAddress.AddressLine2 = bill.ShipAddr.Line2 == null ? "" : bill.ShipAddr.Line2;
                qboBill.ShipToAddress.AddressLine3 = bill.ShipAddr.Line3 == null ? "" : bill.ShipAddr.Line3;
                qboBill.ShipToAddress.AddressLine4 = bill.ShipAddr.Line4 == null ? "" : bill.ShipAddr.Line4;
                qboBill.ShipToAddress.AddressLine5 = bill.ShipAddr.Line5 == null ? "" : bill.ShipAddr.Line5;
                qboBill.ShipToAddress.PostalCode = bill.ShipAddr.PostalCode == null ? "" : bill.ShipAddr.PostalCode;
            }

            return qboBill;
        }

        /// <summary>
        /// Builds a service Bill from the application bill. Line amounts are sent as tax-inclusive
        /// figures, as set at the end of this method.
        /// </summary>
        private Bill QboBillToBill(StdConnectBill QboBill)
        {
            // A MinValue TxnDate is sent unspecified. A MinValue DueDate falls back to TxnDate, so
            // a bill dated D with no due date gets DueDate D, which the check below then leaves
            // unspecified; when both dates are MinValue, both stay MinValue. A null vendor id
            // gives an empty vendor Value. When QboTaxRateId is set, FindTaxCodeByRateId supplies
            // the transaction tax code's Id and a single TaxLine names that rate; without a rate
            // id, TxnTaxDetail is left out.
            var bill = new Bill()
            {
                DocNumber = string.IsNullOrEmpty(QboBill.SynergyBillNumber) ? null : QboBill.SynergyBillNumber,
                TxnDate = QboBill.TxnDate == DateTime.MinValue ? DateTime.MinValue : QboBill.TxnDate,
                TxnDateSpecified = QboBill.TxnDate != DateTime.MinValue,
                DueDate = QboBill.DueDate == DateTime.MinValue ? QboBill.TxnDate : QboBill.DueDate,
                VendorRef = new ReferenceType
                {
                    type = objectNameEnumType.Vendor.ToString(),
                    Value = QboBill.QboVendorId == null ? "" : QboBill.QboVendorId.ToString()
                },
                TxnTaxDetail = QboBill.QboTaxRateId != null ? new TxnTaxDetail
                {
                    TxnTaxCodeRef = new ReferenceType
                    {
                        Value = FindTaxCodeByRateId(QboBill.QboTaxRateId).Id
                    },
                    TaxLine = new[]
                    {
                        new Line { DetailType = LineDetailTypeEnum.TaxLineDetail, DetailTypeSpecified=true, AnyIntuitObject = new TaxLineDetail
                        {
                            TaxRateRef = new ReferenceType
                            {
                                Value = QboBill.QboTaxRateId
                            }
                        }, }
                    }
                } : null,
                RemitToAddr = new PhysicalAddress
                {
                    City = QboBill.BillingAddress.City == null ? "" : QboBill.BillingAddress.City,
                    Country = QboBill.BillingAddress.Country == null ? "" : QboBill.BillingAddress.Country,
                    CountryCode = QboBill.BillingAddress.Countrycode == null ? "" : QboBill.BillingAddress.Countrycode,
                    Line1 = QboBill.BillingAddress.AddressLine1 == null ? "" : QboBill.BillingAddress.AddressLine1,
                    Line2 = QboBill.BillingAddress.AddressLine2 == null ? "" : QboBill.BillingAddress.AddressLine2,
                    Line3 = QboBill.BillingAddress.AddressLine3 == null ? "" : QboBill.BillingAddress.AddressLine3,
                    Line4 = QboBill.BillingAddress.AddressLine4 == null ? "" : QboBill.BillingAddress.AddressLine4,
                    Line5 = QboBill.BillingAddress.AddressLine5 == null ? "" : QboBill.BillingAddress.AddressLine5,
                    PostalCode = QboBill.BillingAddress.PostalCode == null ? "" : QboBill.BillingAddress.PostalCode
                },
                ShipAddr = new PhysicalAddress
                {
                    City = QboBill.ShipToAddress.City,
                    Country = QboBill.ShipToAddress.Country,
                    CountryCode = QboBill.ShipToAddress.Countrycode,
                    Line1 = QboBill.ShipToAddress.AddressLine1 == null ? "" : QboBill.ShipToAddress.AddressLine1,
                    Line2 = QboBill.ShipToAddress.AddressLine2 == null ? "" : QboBill.ShipToAddress.AddressLine2,
                    Line3 = QboBill.ShipToAddress.AddressLine3 == null ? "" : QboBill.ShipToAddress.AddressLine3,
                    Line4 = QboBill.ShipToAddress.AddressLine4 == null ? "" : QboBill.ShipToAddress.AddressLine4,
                    Line5 = QboBill.ShipToAddress.AddressLine5 == null ? "" : QboBill.ShipToAddress.AddressLine5,
                    PostalCode = QboBill.ShipToAddress.PostalCode == null ? "" : QboBill.ShipToAddress.PostalCode
                },
                Line = QboBill.BillLines.Select(a => QboBillLineToLine(a)).ToArray()
            };

            // DueDateSpecified is only set when the due date differs from the transaction date. A
            // due date that equals the transaction date is therefore not sent explicitly.
            if (bill.DueDate != bill.TxnDate)
            {
                bill.DueDateSpecified = true;
            }

            // PrivateNote takes the application's Comment, null included.
            bill.PrivateNote = QboBill.Comment;
            // Tax Calc
            bill.GlobalTaxCalculation = GlobalTaxCalculationEnum.TaxInclusive;
            // The flag must be set with the enum, or the XmlSerializer leaves GlobalTaxCalculation
            // out of the request.
            bill.GlobalTaxCalculationSpecified = true;

            // Both addresses are always sent, even when every field is empty. In ShipAddr, City,
            // Country and CountryCode are copied as they are, nulls included, while the other
            // fields become empty strings. Line holds one QboBillLineToLine result per BillLines
            // entry, in order, so BillLines must not be null.
            return bill;
        }

        /// <summary>
        /// Converts a bill line into an item-based expense Line.
        /// </summary>
        private Line QboBillLineToLine(QboBillLine qboLineItem)
        {
            // isDescriptionOnly decides only ItemRef, while DetailType still follows
            // qboLineItem.DescriptionOnly. So a line with LineItem Id "0" and DescriptionOnly
            // false is sent as an ItemBasedExpenseLineDetail line with no ItemRef.
            bool isDescriptionOnly = false;
            // isDescriptionOnly guards ItemRef against a missing, empty or zero Id. A non-numeric
            // Id still throws in long.Parse.
            if (qboLineItem.LineItem == null || string.IsNullOrEmpty(qboLineItem.LineItem.Id) || long.Parse(qboLineItem.LineItem.Id) == 0) { isDescriptionOnly = true; }

            // The detail object is always attached, with ClassRef, UnitPrice, Qty and TaxCodeRef
            // copied straight from the bill line. Unlike QboLineToLine, no country rule rewrites
            // the tax code, and the input line is left unchanged.
            var line = new Line()
            {
                DetailType =
                    qboLineItem.DescriptionOnly ? LineDetailTypeEnum.DescriptionOnly : LineDetailTypeEnum.ItemBasedExpenseLineDetail,
                DetailTypeSpecified = true,
                Description = qboLineItem.Description,
                Amount = qboLineItem.TotalAmount,
                AmountSpecified = true,
                AnyIntuitObject = new ItemBasedExpenseLineDetail
                {
                    ItemRef = qboLineItem.DescriptionOnly == false && isDescriptionOnly == false
                        ? new ReferenceType
                        {
                            type = objectNameEnumType.Item.ToString(),
                            Value = qboLineItem.LineItem.Id
                        }
                        : null,
                    ClassRef = new ReferenceType
                    {
                        name = qboLineItem.ClassName,
                        Value = qboLineItem.ClassId
                    },
                    AnyIntuitObject = qboLineItem.UnitPrice,
                    ItemElementName = ItemChoiceType.UnitPrice,
                    Qty = qboLineItem.Qty,
                    QtySpecified = true,
                    TaxCodeRef = new ReferenceType
                    {
                        name = qboLineItem.QboTaxCode,
                        Value = qboLineItem.QboTaxCodeId
                    }
                }
            };

            // Amount is the line's TotalAmount as given; QboBillToBill marks the whole bill
            // tax-inclusive, so this figure is read as including tax.
            return line;
        }

        /// <summary>
        /// Builds a service CreditMemo from an application credit. Amounts and unit prices are
        /// negated, so positive credit values become negative line figures.
        /// </summary>
        private CreditMemo QboCreditToCreditMemo(StdConnectCredit qboCredit)
        {
            // BillEmail, CustomerMemo and SalesTermRef are always created, even around null
            // values, while an AccountId of "-1" leaves DepositToAccountRef out. The tax detail
            // names QboTaxCodeId directly, with no tax line. Each line negates NetAmount and
            // UnitPrice, so 3 units at 10.00 with net 30.00 are sent as amount -30.00, unit price
            // -10.00 and Qty 3. A line that is not description-only must have a LineItem, because
            // its Id is read directly and no zero-Id rule applies.
            var creditMemo = new CreditMemo()
            {
                DocNumber = string.IsNullOrEmpty(qboCredit.DocNumber) ? null : qboCredit.DocNumber,
                TxnDate = qboCredit.TxnDate == DateTime.MinValue ? DateTime.MinValue : qboCredit.TxnDate,
                TxnDateSpecified = qboCredit.TxnDate != DateTime.MinValue,
                BillEmail = new EmailAddress
                {
                    Address = qboCredit.BillToEmail
                },
                DepositToAccountRef = qboCredit.AccountId != "-1" ? new ReferenceType() { type = objectNameEnumType.Account.ToString(), Value = qboCredit.AccountId } : null,
                CustomerMemo = new MemoRef
                {
                    Value = qboCredit.Text
                },
                PrivateNote = qboCredit.StatementMemo,
                CustomerRef = new ReferenceType
                {
                    type = objectNameEnumType.Customer.ToString(),
                    Value = qboCredit.QboCustId == null ? "" : qboCredit.QboCustId.ToString()
                },
                SalesTermRef = new ReferenceType
                {
                    Value = qboCredit.QboSalesTermRefValue
                },
                TxnTaxDetail = qboCredit.QboTaxCodeId != null ? new TxnTaxDetail
                {
                    TxnTaxCodeRef = new ReferenceType
                    {
                        Value = qboCredit.QboTaxCodeId
                    }
                } : null,
                Line = qboCredit.InvoiceLines.Select(a => new Line
                {
                    DetailType = a.DescriptionOnly ?
                        LineDetailTypeEnum.DescriptionOnly :
                        LineDetailTypeEnum.SalesItemLineDetail,
                    DetailTypeSpecified = true,
                    Description = a.Name,
                    Amount = a.NetAmount*-1,
                    AmountSpecified = true,
                    AnyIntuitObject = new SalesItemLineDetail
                    {
                        ItemRef = !a.DescriptionOnly
                            ? new ReferenceType
                            {
                                type = objectNameEnumType.Item.ToString(),
                                Value = a.LineItem.Id
                            }
                            : null,
                        AnyIntuitObject = a.UnitPrice*-1,
                        ItemElementName = ItemChoiceType.UnitPrice,
                        Qty = a.Qty,
                        QtySpecified = true,
                        TaxCodeRef = new ReferenceType
                        {
                            name = qboCredit.QboCountry == "US" ? (a.SynergyTaxAmount == decimal.Zero ? a.QboTaxCode = "NON" : a.QboTaxCode = "TAX") : a.QboTaxCode,
                            Value = qboCredit.QboCountry == "US" ? (a.SynergyTaxAmount == decimal.Zero ? a.QboTaxCodeId = "NON" : a.QboTaxCodeId = "TAX") : a.QboTaxCodeId
                        }
                    }
                }).ToArray(),
                BillAddr = new PhysicalAddress
                {
                    City = qboCredit.BillingAddress.City == null ? "" : qboCredit.BillingAddress.City,
                    Country = qboCredit.BillingAddress.Country == null ? "" : qboCredit.BillingAddress.Country,
                    CountryCode = qboCredit.BillingAddress.Countrycode == null ? "" : qboCredit.BillingAddress.Countrycode,
                    Line1 = qboCredit.BillingAddress.AddressLine1 == null ? "" : qboCredit.BillingAddress.AddressLine1,
                    Line2 = qboCredit.BillingAddress.AddressLine2 == null ? "" : qboCredit.BillingAddress.AddressLine2,
                    Line3 = qboCredit.BillingAddress.AddressLine3 == null ? "" : qboCredit.BillingAddress.AddressLine3,
                    Line4 = qboCredit.BillingAddress.AddressLine4 == null ? "" : qboCredit.BillingAddress.AddressLine4,
                    Line5 = qboCredit.BillingAddress.AddressLine5 == null ? "" : qboCredit.BillingAddress.AddressLine5,
                    PostalCode = qboCredit.BillingAddress.PostalCode == null ? "" : qboCredit.BillingAddress.PostalCode
                },
                ShipAddr = new PhysicalAddress
                {
                    City = qboCredit.ShipToAddress.City,
                    Country = qboCredit.ShipToAddress.Country,
                    CountryCode = qboCredit.ShipToAddress.Countrycode,
                    Line1 = qboCredit.ShipToAddress.AddressLine1 == null ? "" : qboCredit.ShipToAddress.AddressLine1,
                    Line2 = qboCredit.ShipToAddress.AddressLine2 == null ? "" : qboCredit.ShipToAddress.AddressLine2,
                    Line3 = qboCredit.ShipToAddress.AddressLine3 == null ? "" : qboCredit.ShipToAddress.AddressLine3,
                    Line4 = qboCredit.ShipToAddress.AddressLine4 == null ? "" : qboCredit.ShipToAddress.AddressLine4,
                    Line5 = qboCredit.ShipToAddress.AddressLine5 == null ? "" : qboCredit.ShipToAddress.AddressLine5,
                    PostalCode = qboCredit.ShipToAddress.PostalCode == null ? "" : qboCredit.ShipToAddress.PostalCode
                }
            };

            // Exactly one CurrencyRef is set either way, chosen only by IsForeignCurrency.
            if (qboCredit.IsForeignCurrency)
            {
                creditMemo.CurrencyRef = new ReferenceType
                {
                    Value = qboCredit.ForeignCurrencyCode,
                    name = qboCredit.ForeignCurrencyName
                };
                // The application's rate is inverted before it is sent. For example, a rate of 0.8
                // is sent as 1.25, assuming InverseExchangeRate returns the reciprocal.
                creditMemo.ExchangeRate = ForeignCurrencyConverter.InverseExchangeRate(qboCredit.ExchangeRate);
                // The flag must be set with the rate, or the serializer leaves the rate out.
                creditMemo.ExchangeRateSpecified = true;
            }
            else
            {
                // Credits in the home currency are tagged with the base currency and no exchange
                // rate is sent.
                creditMemo.CurrencyRef = new ReferenceType
                {
                    Value = qboCredit.BaseCurrencyCode,
                    name = qboCredit.BaseCurrencyName
                };
            }

            // The line projection runs when ToArray is called inside the initializer, so for US
            // credits the NON or TAX codes are already written back onto the caller's InvoiceLines
            // by the time this returns. BillAddr and ShipAddr follow the bill's null handling,
            // with ShipAddr City, Country and CountryCode passing nulls through.
            return creditMemo;
        }

        /// <summary>
        /// Only the name and unit price are carried over to a new service Item.
        /// </summary>
        private Item QboLineItemToItem(StdConnectInvoiceLineItem item)
        {
            var Item = new Item()
            {
                Name = item.Name,
                UnitPrice = item.UnitPrice,
            };

            return Item;
        }

        /// <summary>
        /// Copies identity, description and rate percent from a service Item.
        /// </summary>
        private StdConnectItem ItemToQboItem(Item Item)
        {
            // Fields not copied here keep StdConnectItem's defaults, and the Item's unit price is
            // not carried back.
            var QboItem = new StdConnectItem()
            {
                Id = Item.Id,
                Name = Item.Name,
                Description = Item.Description,
                RatePercent = Item.RatePercent,
            };

            return QboItem;
        }

        /// <summary>
        /// Copies only the name and id of a payment method.
        /// </summary>
        private StdConnectPaymentMethod PaymentMethodToQboPaymentMethod(PaymentMethod PaymentMethod)
        {
            // QboId takes the SDK's Id string, and no other payment method field is copied.
            var QboPaymentMethod = new StdConnectPaymentMethod()
            {
                Name = PaymentMethod.Name,
                QboId = PaymentMethod.Id
            };

            return QboPaymentMethod;
        }
    }
}
