/*
 * Reads transmittal data from a legacy account. Each getter takes the AccountConnection and
 * returns a whole List of one kind of record: transmittals, their drawings, contacts, employees
 * and methods, or drawing registers and their versions.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Abstract.Legacy
{
    public interface ILegacyTransmittalsRepository
    {
        List<Transmittal> GetAllTransmittals(AccountConnection connection);

        List<TransmittalDrawing> GetTransmittalDrawings(AccountConnection connection);

        List<DrawingRegister> GetDrawingRegisters(AccountConnection connection);

        List<DrawingRegisterVersion> GetDrawingRegisterVersions(AccountConnection connection);

        List<TransmittalContact> GetTransmittalContacts(AccountConnection connection);

        List<TransmittalEmployee> GetTransmittalEmployees(AccountConnection connection);

        List<TransmittalMethod> GetTransmittalMethods(AccountConnection connection);

        /// <summary>
        /// Reasons come back as the admin Item type picked by the alias above, not as a
        /// transmittal-specific model.
        /// </summary>
        List<Item> GetTransmittalReasons(AccountConnection connection);
    }
}
