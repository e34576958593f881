/*
 * Opens a storage account from a raw connection string and hands out file-share sets: each FileSet
 * call builds a fresh FileSetConfig from the share name and a new FileSet over the one shared
 * CloudFileClient, with nothing cached between calls.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.File;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public class FileContext : IFileContext
    {
        #region Fields
        private CloudFileClient _fileClient;
        #endregion

        #region Constructor
        public FileContext(string connectionString)
        {
            var cloudStorageAccount = CloudStorageAccount.Parse(connectionString);
            _fileClient = cloudStorageAccount.CreateCloudFileClient();
        }
        #endregion

        #region Methods
        public IFileSet FileSet(string fileShareName)
        {
            var config = new FileSetConfig(fileShareName);
            return new FileSet(_fileClient, config);
        }
        #endregion

        #region Properties
        public ICurrentUser CurrentUser
        {
            get;
            set;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {

        }
        #endregion
    }
}
