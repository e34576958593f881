/*
 * Declares two enums: one for a create, delete or rename instruction, and one for choosing between
 * a file and a directory.
 */
namespace Bralario.Business.Common.Models
{
    public enum CreationInstructions { ci_CREATE, ci_DELETE, ci_RENAME };
    public enum FileOrDir { fd_FILE, fd_Dir};
}
