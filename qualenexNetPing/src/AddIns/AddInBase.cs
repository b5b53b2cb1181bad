/*
 * Abstract base for add-ins that keeps the settings passed to Initialize and stores the Enabled
 * flag in them, while subclasses supply Name and Execute.
 */
namespace qualenex.NetPing.AddIns
{
    public abstract class AddInBase : IAddIn
    {
        protected AddInSettings Settings;
        #region IAddIn Members

        public virtual void Initialize(AddInSettings settings)
        {
            this.Settings = settings;
        }

        public virtual bool Enabled
        {
            get
            {
                // Defaults to true when nothing is stored. The stored object goes through ToString
                // and bool.Parse, so text other than "True" or "False" throws, and use before
                // Initialize meets a null Settings.
                return bool.Parse(Settings.GetValue("Enabled", true).ToString());
            }
            set
            {
                Settings.SetValue("Enabled", value);
            }
        }

        public abstract void Execute(Host host);

		public virtual void ShowSettingsForm()
		{
			
		}

		public virtual void ShowAboutForm()
		{
			
		}

		public virtual bool HasAboutForm
		{
			get { return false; }
		}

		public virtual bool HasSettingsForm
		{
			get { return false; }
		}

		public abstract string Name { get;}

		public virtual void Clear()
		{
			
		}

		#endregion
	}

}
