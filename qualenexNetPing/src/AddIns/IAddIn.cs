/*
 * Contracts for add-ins. IAddIn covers settings, the enabled flag, per-host execution, optional
 * about and settings forms, and clearing. Column and context-menu add-ins extend it with their
 * display text, and settings forms only receive the settings.
 */
namespace qualenex.NetPing.AddIns
{
	public interface IAddIn
	{
		void Initialize(AddInSettings settings);
		bool Enabled { get; set; }
		void Execute(Host host);
		
		void ShowAboutForm();
		void ShowSettingsForm();
		
		bool HasAboutForm { get;}
		bool HasSettingsForm { get;}

		string Name { get;}
		
		void Clear();
	}
	
	public interface ICustomColumn : IAddIn
	{
		string ColumnText { get; }
	}
	
	public interface ISettingsForm
	{
		void Initialize(AddInSettings settings);
	}

	public interface IHostContextMenuAction : IAddIn
	{
		string MenuText { get; }
		void Execute(Host[] hosts);
		bool AllowMultiple { get; }
		bool IsChecked(Host host);
	}
}
