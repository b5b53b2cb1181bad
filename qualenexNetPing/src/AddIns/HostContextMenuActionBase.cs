/*
 * Base for context-menu add-ins whose menu text defaults to Name. Unless overridden, it allows one
 * host at a time and never shows as checked.
 */
namespace qualenex.NetPing.AddIns
{
    public abstract class HostContextMenuActionBase : AddInBase, IHostContextMenuAction
    {
        public virtual string MenuText
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Runs the single-host Execute for each host in array order; an empty array does nothing.
        /// </summary>
        public virtual void Execute(Host[] hosts)
        {
            foreach (Host host in hosts)
            {
                this.Execute(host);
            }
        }

        public virtual bool AllowMultiple
        {
            get { return false; }
        }

        public virtual bool IsChecked(Host host)
        {
            return false;
        }
    }
}
