/*
 * Update urgency: none, optional or mandatory, in that declared order.
 */
namespace Dravolia.Client.Windows.Update.Models
{
    public enum UpdateAction
    {
        None,
        Optional,
        Mandatory
    }
}
