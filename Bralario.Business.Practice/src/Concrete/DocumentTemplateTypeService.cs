/*
 * Reads document template types through the unit of work's DocumentTemplateTypes repository. Each
 * method passes its argument straight through and returns the repository's result unchanged, with
 * no caching or checks. The currentUser argument is not kept, and the table context is stored but
 * not read by any method here.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentTemplateTypeService : IDocumentTemplateTypeService
    {
        private IDatabaseUnitOfWork _unityOfWork;
        private IPracticeTableContext _table;

        public DocumentTemplateTypeService(IDatabaseUnitOfWork unityOfWork, ICurrentUser currentUser, IPracticeTableContext table)
        {
            _table = table;
            _unityOfWork = unityOfWork;
        }

        public IList<DocumentTemplateType> GetAll()
        {
            return _unityOfWork.DocumentTemplateTypes.GetAll();
        }

        /// <summary>
        /// Ids of this type are strings, not the long ids used for templates.
        /// </summary>
        public DocumentTemplateType GetById(string id)
        {
            return _unityOfWork.DocumentTemplateTypes.GetById(id);
        }

        public DocumentTemplateType GetByName(string name)
        {
            return _unityOfWork.DocumentTemplateTypes.GetByName(name);
        }

        /// <summary>
        /// Which type counts as the default is decided by the repository, not here.
        /// </summary>
        public DocumentTemplateType GetDefault()
        {
            return _unityOfWork.DocumentTemplateTypes.GetDefault();
        }
    }
}
