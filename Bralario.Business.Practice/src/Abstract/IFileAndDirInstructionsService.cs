/*
 * Declares a push and pop pair that carries FileAndDirInstructions for one organisation and
 * office.
 */
using Bralario.Business.Common.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFileAndDirInstructionsService
    {
        void PushInstructions(long organisationId, long officeId, FileAndDirInstructions instructions);

        FileAndDirInstructions PopInstructions(long organisationId, long officeId);
    }
}
