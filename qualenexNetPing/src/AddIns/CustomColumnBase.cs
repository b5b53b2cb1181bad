/*
 * Base for custom-column add-ins whose column header text defaults to the add-in's Name.
 */
namespace qualenex.NetPing.AddIns
{
    public abstract class CustomColumnBase : AddInBase, qualenex.NetPing.AddIns.ICustomColumn
    {
        public virtual string ColumnText
        {
            get { return this.Name; }
        }
    }
}
