/*
 * Disposable context that hands out an IFileSet for each named file share.
 */
using System;

namespace Bralario.Infrastructure.Abstract
{
    public interface IFileContext : IContext, IDisposable
    {
        IFileSet FileSet(string fileShareName);
    }
}
