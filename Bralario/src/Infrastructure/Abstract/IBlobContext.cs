using Microsoft.WindowsAzure.Storage.Blob;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Blob storage context giving one set per container.
    /// </summary>
    public interface IBlobContext : IContext
    {
        IBlobSet BlobSet(string containerName);
        CloudBlobContainer Container(string containerName);
    }
}
