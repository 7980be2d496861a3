/*
 * Editable project details that a report carries, each a plain settable string.
 */
namespace BusinessLogic.Interfaces
{
    public interface IProjectInformation
    {
        string ProjectName { get; set; }
        string ProjectLogo { get; set; }
        string Director { get; set; }
        string DOP { get; set; }
        string DIT { get; set; }
        string Notes { get; set; }
    }
}
