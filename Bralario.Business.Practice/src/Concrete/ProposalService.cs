/*
 * Builds, saves and files proposal letters for a project. Create assembles an unsaved proposal
 * from a project contact, the organisation's default "proposal" Word template and the project's
 * eligible stages. GetById reloads a stored proposal and appends the eligible stages it does not
 * yet hold, marked unselected. Upsert copies the edited fields onto a new or existing entity
 * through updateproposal and validates it. It then saves, renders the Word document and adds it to
 * the template's project folder or uploads a new version. Finally it saves again and returns the
 * proposal reloaded through GetById, with its download link.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class ProposalService : IProposalService
    {
        IDatabaseUnitOfWork unitOfWork;
        private IWordTemplateService _wordTemplateService;
        private IDocumentsService _documentsService;
        private IDocumentsAndFoldersService _foldersService;

        public ProposalService(IDatabaseUnitOfWork unitOfWork, IWordTemplateService wordTemplateService, IDocumentsService documentsService, IDocumentsAndFoldersService foldersService)
        {
            this.unitOfWork = unitOfWork;
            this._wordTemplateService = wordTemplateService;
            this._documentsService = documentsService;
            this._foldersService = foldersService;
        }

        public IPagingList<Proposal> GetPaged(long organisationId, FilterCriteria criteria)
        {
            // The repository takes the criteria before the organisation id, the reverse of this
            // method's parameter order.
            return unitOfWork.Proposals.GetPaged(criteria, organisationId);
        }

        public Proposal GetById(long organisationId, long proposalId)
        {
            // Every stored stage is marked selected because updateproposal only keeps selected
            // stages and deletes those that are unselected.
            Proposal proposal = unitOfWork.Proposals.GetById(organisationId, proposalId);

            proposal.ProposalStages.ToList().ForEach(s =>
            {
                s.IsSelected = true;
                // One fee type lookup is made per stage; when no fee type is found, the stage's
                // FeeType is left as it was.
                var feeType = unitOfWork.FeeTypes.GetById(s.Stage.FeeTypeId);
                if (feeType != null)
                {
                    s.Stage.FeeType = feeType.Name;
                }
            });
            if (proposal.DocumentId.HasValue)
            {
                var document = _documentsService.GetDocument(organisationId, proposal.DocumentId.Value);
                if (document != null)
                {
                    // Document must be assigned before GetDocumentDownloadLink is called, since
                    // the link is built entirely from proposal.Document.
                    proposal.Document = document;
                    proposal.DownloadLink = GetDocumentDownloadLink(proposal);
                    proposal.DocumentName = document.Name;
                }
            }

            // Eligible stages are those that are active or have a proposal status, taken in Sort
            // order and matched by StageId. With B stored and A, B, C eligible, the list becomes B
            // (selected), then A and C (unselected).
            unitOfWork.Stages.GetAllForProject(organisationId, proposal.ProjectId)
                .Where(stage => stage.IsActive || stage.Status.IsProposal)
                .OrderBy(stage => stage.Sort)
                .ToList()
                .ForEach(stage =>
            {
                if (proposal.ProposalStages.Where(s => s.StageId == stage.Id).FirstOrDefault() == null)
                {
                    var feeType = unitOfWork.FeeTypes.GetById(stage.FeeTypeId);
                    if (feeType != null)
                    {
                        stage.FeeType = feeType.Name;
                    }

                    var propStage = new ProposalStage
                    {
                        StageId = stage.Id,
                        Stage = stage,
                        IncludeBudget = false,
                        IsSelected = false
                    };
                    proposal.ProposalStages.Add(propStage);
                }
            });

            return proposal;
        }

        public Proposal Create(long organisationId, long projectId)
        {
            // Nothing is persisted here; the proposal keeps Id 0, so a later Upsert takes its
            // create branch.
            var proposal = new Proposal
            {
                OrganisationId = organisationId,
                ProjectId = projectId
            };
            proposal.Project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (proposal.Project == null)
            {
                throw new Exception(Strings.XYZNotFound.FormatString(Strings.Proposal));
            }
            // The contact is the primary active one, or failing that the first active contact that
            // is not staff; if neither exists, an exception is thrown.
            var projectContact = proposal.Project.ProjectContacts.Where(p => p.IsPrimary && p.IsActive).FirstOrDefault();
          
            if(projectContact == null)
            {
                projectContact = proposal.Project.ProjectContacts.Where(p => p.Contact.IsStaff == false && p.IsActive).FirstOrDefault();
            }
            if (projectContact == null)
            {
                throw new Exception(Strings.AProjectMustContainAtLeastOneActiveProjectBeforeAProposalCanBeGenerated);
            }

            proposal.ToContactId = projectContact.Contact.Id;
            proposal.ToContact = projectContact.Contact;
            // GetValueOrDefault yields 0 when there is no personnel contact, and validateProposal
            // rejects that for both attention and dear. The same person fills both roles.
            proposal.AttentionContactId = projectContact.PersonnelContactId.GetValueOrDefault();
            proposal.AttentionContact = projectContact.PersonnelContact;
            proposal.DearContactId = projectContact.PersonnelContactId.GetValueOrDefault();
            proposal.DearContact = projectContact.PersonnelContact;
           
            // Without a home address the proposal's address is left unset for the caller to
            // choose.
            if (projectContact.Contact.AddressHome != null) 
            {
                proposal.AddressId = projectContact.Contact.AddressHome.Id;
                proposal.Address = projectContact.Contact.AddressHome; 
            }
            // The template chosen is the first one that is active, marked default, and whose
            // DocumentType is "proposal" in any letter case. Without one, DocumentName stays
            // unset.
            var template = unitOfWork.WordTemplates.GetAll(organisationId)
                .Where(t => t.Active && t.DocumentType.ToLower() == "proposal" && t.IsDefault).FirstOrDefault();
            if (template != null)
            {
                proposal.WordTemplate = template;
                proposal.WordTemplateId = template.Id;
                if (string.IsNullOrWhiteSpace(template.DefaultName))
                {
                    proposal.DocumentName = template.Name;
                }
                else
                {
                    proposal.DocumentName = template.DefaultName;
                }
            }

            // Unlike GetById, stages with a proposal status start selected, while active stages
            // without that status start unselected.
            proposal.ProposalStages = new List<ProposalStage>();
            unitOfWork.Stages.GetAllForProject(organisationId, proposal.ProjectId)
                .Where(stage => stage.IsActive || stage.Status.IsProposal)
                .OrderBy(stage => stage.Sort)
                .ToList()
                .ForEach(stage =>
                {
                    var feeType = unitOfWork.FeeTypes.GetById(stage.FeeTypeId);
                    if (feeType != null)
                    {
                        stage.FeeType = feeType.Name;
                    }
                    
                    var propStage = new ProposalStage
                    {
                        StageId = stage.Id,
                        Stage = stage,
                        IncludeBudget = false,
                        IsSelected = stage.Status.IsProposal
                    };
                    proposal.ProposalStages.Add(propStage);
                });
            // This runs after Project is loaded, because the token resolver reads
            // proposal.Project.
            proposal.DocumentName = ReplaceTokensInFileName(proposal, proposal.DocumentName);

            return proposal;
        }

        public Proposal Upsert(long organisationId, Proposal proposal)
        {
            Proposal updatedProposal = proposal;
            // Id 0 means a new proposal. Either way the repository supplies the entity,
            // updateproposal copies the edited fields onto it, and the repository's result becomes
            // updatedProposal.
            if (proposal.Id == 0)
            {
                updatedProposal = unitOfWork.Proposals.Create(organisationId, prop =>
                {
                    updateproposal(proposal, prop);
                });
               
            }
            else
            {
                updatedProposal = unitOfWork.Proposals.Update(organisationId, proposal.Id, prop =>
                {
                    updateproposal(proposal, prop);
                });
            }
            // Validation checks the copied entity before the first SaveChanges.
            validateProposal(updatedProposal);
            unitOfWork.SaveChanges();

            //Generate Document
            var template = _wordTemplateService.Get(organisationId, updatedProposal.WordTemplateId);
            Document generatedDocument = null;
            // Rendering is keyed by updatedProposal.Id, so it follows the first save; the result
            // is used as the bytes of a MemoryStream.
            var document = _wordTemplateService.GetProposal(organisationId, updatedProposal.Id, template.Id);
            if (document != null)
            {
                // A null or zero DocumentId both mean no document has been filed yet, so a new
                // document is added, as it is when the linked document has since been removed.
                // Otherwise a new version of the existing one is uploaded.
                if (updatedProposal.DocumentId == null || updatedProposal.DocumentId == 0
                    || _documentsService.GetDocument(organisationId, updatedProposal.DocumentId.Value) == null)
                {
                    // upload the document for the first time
                    var project = unitOfWork.Projects.GetById(updatedProposal.ProjectId);
                    // A new document can only be filed when the template names a default folder.
                    if (template.DefaultFolder == null)
                    {
                        throw new Exception("Default folder not specified on proposal template");
                    }
                    // Each pair of backslashes in DefaultFolder is collapsed to one. Project
                    // "Harbour" with DefaultFolder "\\Proposals" gives "Harbour\Proposals", which
                    // must equal a folder's DisplayPath exactly.
                    string folderName = project.Name + template.DefaultFolder.Replace("\\\\", "\\");
                    var folder = _foldersService.GetFolderTreeForProject(organisationId, proposal.ProjectId, false, false)
                            .Where(f => f.DisplayPath == folderName)
                            .FirstOrDefault();

                    if (folder != null)
                    {
                        // The file name is the incoming proposal's DocumentName plus ".docx", and
                        // the security level comes from the template. The new id is committed by
                        // the second SaveChanges.
                        var proposaldocument = _documentsService.AddDocument(organisationId, updatedProposal.ProjectId, null, null,
                                    proposal.DocumentName + ".docx", folder.Name, folder.Id, template.SecurityLevelId, new MemoryStream(document), null, null);

                        updatedProposal.DocumentId = proposaldocument.Id;
                    }
                    else
                    {
                        throw new Exception("Unable to find folder " + folderName + " please check document template");
                    }
                }
                else
                {
                    // upload a subsequent version of the proposal
                    var proposaldocument = _documentsService.GetDocument(organisationId, updatedProposal.DocumentId.Value);
                    // The existing document gets a new version under the same ".docx" name, and
                    // DocumentId is unchanged.
                    _documentsService.UploadNewDocumentVersion(organisationId,
                       proposaldocument,
                       proposal.DocumentName + ".docx",
                       new MemoryStream(document), null);
                }
                // The document is read back so that the returned name and version reflect the
                // upload.
                generatedDocument = _documentsService.GetDocument(organisationId, updatedProposal.DocumentId.Value);
                updatedProposal.Document = generatedDocument;
            }
            else
            {
                // By this point the first SaveChanges has already run, so the proposal record
                // exists even though no document was filed.
                throw new Exception("Error creating proposal document");
            }
            unitOfWork.SaveChanges();
            // Reloading through GetById restores the unselected eligible stages. Document and name
            // are then taken from generatedDocument, and the link is rebuilt from that document.
            updatedProposal = GetById(updatedProposal.OrganisationId, updatedProposal.Id);
            updatedProposal.Document = generatedDocument;
            updatedProposal.DocumentName = generatedDocument.Name;
            updatedProposal.DownloadLink = GetDocumentDownloadLink(updatedProposal);
            return updatedProposal;
        }

        private string ReplaceTokensInFileName(Proposal proposal, string fileName)
        {
            // The callback maps a token to its value, ignoring case. For example, "Project.Number"
            // yields the project's Number, and any unknown token is returned unchanged.
            return _documentsService.FormatDocumentName(fileName, token =>
            {
                switch (token.ToUpperInvariant())
                {
                    case "PROJECT.NUMBER":
                        return proposal.Project.Number;
                    case "PROJECT.NAME":
                        return proposal.Project.Name;
                    case "PROJECT.EXTERNALNAME":
                        return proposal.Project.ReferenceName;
                    default:
                        return token;
                }
            });
        }

        private string GetDocumentDownloadLink(Proposal proposal)
        {
            // For slug "north" and project 42, the link starts
            // "/Project/north/42/Documents/Download?containerName=". It goes on with documentId,
            // currentVersionId, fileName (taken from CurrentVersion) and FolderId.
            return "/Project/" + string.Format("{0}/{1}/Documents/Download?containerName={2}&", proposal.Document.Organisation.Slug, proposal.ProjectId, proposal.Document.BlobContainerName) +
                       string.Format("documentId={0}&currentVersionId={1}&fileName={2}&", proposal.Document.Id, proposal.Document.CurrentVersionId, proposal.Document.CurrentVersion)
                       + string.Format("FolderId={0}", proposal.Document.FolderId);
        }

        /// <summary>
        /// Fields are checked in order, and only the first one that is 0 is reported, through
        /// XYZIsRequired.
        /// </summary>
        private void validateProposal(Proposal proposal)
        {
            if (proposal.ToContactId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Contact));
            }
            if (proposal.AttentionContactId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.AttentionOf));
            }
            if (proposal.DearContactId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Dear));
            }
            if (proposal.AddressId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Address));
            }
            if (proposal.WordTemplateId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.WordTemplate));
            }
        }

        /// <summary>
        /// Copies the editable ids and reconciles the stages. New selected stages are added with
        /// their Stage loaded, stored stages that are now unselected are deleted, and stored
        /// selected stages update IncludeBudget. New unselected stages are ignored.
        /// </summary>
        private void updateproposal(Proposal proposal, Proposal updatedProposal)
        {
            updatedProposal.AddressId = proposal.AddressId;
            updatedProposal.AttentionContactId = proposal.AttentionContactId;
            updatedProposal.DearContactId = proposal.DearContactId;
            updatedProposal.ProjectId = proposal.ProjectId;
            updatedProposal.ToContactId = proposal.ToContactId;
            updatedProposal.WordTemplateId = proposal.WordTemplateId;
            // ToList takes a snapshot, so the Remove below can change proposal.ProposalStages
            // while the loop runs.
            proposal.ProposalStages.ToList().ForEach(s =>
            {
                ProposalStage pStage = null;
                if (s.IsSelected && s.Id == 0)
                {
                    var stage = new ProposalStage
                    {
                        OrganisationId = proposal.OrganisationId,
                        IncludeBudget = s.IncludeBudget,
                        IsSelected = s.IsSelected,
                        Proposal = updatedProposal,
                        StageId = s.StageId,
                        Stage = unitOfWork.Stages.GetById(proposal.OrganisationId, s.StageId),
                    };

                    // The new stage links to updatedProposal and is added to that entity's
                    // collection, not the incoming one.
                    pStage = stage;
                    updatedProposal.ProposalStages.Add(pStage);
                }
                else if (!s.IsSelected && s.Id != 0)
                {
                    // The lookup searches the incoming list by Id, so it finds the current item
                    // itself.
                    var existingPropStage = proposal.ProposalStages.Where(p => p.Id == s.Id).FirstOrDefault();
                    if (existingPropStage != null)
                    {
                        proposal.ProposalStages.Remove(existingPropStage);
                        
                        // The stage is removed from the incoming list and also deleted through the
                        // repository by organisation and id.
                        unitOfWork.ProposalStages.Delete(existingPropStage.OrganisationId, existingPropStage.Id);
                    }
                }
                else if (s.IsSelected)
                {
                    // Selected stored stages are matched in the entity's own collection; if no
                    // match is found, nothing changes.
                    pStage = updatedProposal.ProposalStages.Where(p => p.Id == s.Id).FirstOrDefault();
                    if (pStage != null)
                    {
                        pStage.IncludeBudget = s.IncludeBudget;
                        pStage.IsSelected = s.IsSelected;
                    }
                }
            });
        }
    }
}
