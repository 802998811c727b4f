using CommandLine;

namespace Dravolia.Client.WinService.CommandLine
{
	/// <summary>
	///  Dravolia.Service --allowed C:\Program Files (x86)\Dravolia\Dravolia.exe 
	/// </summary>
	class StartOptions
	{
		/// <summary>
		/// Set from the --allowed option; stays null when the option is absent.
		/// </summary>
		[Option("allowed")] public string AllowedProcessPath { get; internal set; }
	}
}
