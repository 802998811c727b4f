/*
 * Constant identifiers for tray menu items and Join Network window controls, gathered in one
 * static class so that all code naming an element uses the same string. Because they are const,
 * each assembly that uses them compiles the value in, so changing one requires rebuilding those
 * assemblies.
 */
namespace Dravolia.Client.Windows
{
    public static class ElementIds
    {
        public const string TrayMenuId = "Twg.ContextMenu";

        /// <summary>
        /// Item identifiers share the MenuItem- prefix, and submenu entries extend their parent's
        /// name, as MenuItem-Resource-Name does under MenuItem-Resource.
        /// </summary>
        public const string QuitId = "MenuItem-Quit";
        public const string UpdatesId = "MenuItem-Updates";
        public const string JoinNetworkId = "MenuItem-JoinNetwork";
        public const string ChangeNetworkId = "MenuItem-ChangeNetwork";
        public const string CreateNetworkId = "MenuItem-CreateNetwork";
        public const string AdminConsoleId = "MenuItem-AdminConsole";
        public const string StartAtLoginId = "MenuItem-StartAtLogin";

        /// <summary>
        /// Identifiers for items showing and changing connection state.
        /// </summary>
        public const string ConnectionStatusId = "MenuItem-ConnectionStatus";
        public const string ConnectionButtonId = "MenuItem-ConnectionButton";
        public const string AdditionalAuthButtonId = "MenuItem-AdditionalAuthNeeded";

        /// <summary>
        /// Resource entries: a count item and per-resource submenu actions extending
        /// MenuItem-Resource.
        /// </summary>
        public const string ResourcesCountId = "MenuItem-Resources-Count";
        public const string ResourceMenuId = "MenuItem-Resource";
        public const string ResourceSubMenuNameId = "MenuItem-Resource-Name";
        public const string ResourceSubMenuCopyAddressId = "MenuItem-Resource-CopyAddress";
        public const string ResourceSubMenuOpenInBrowserId = "MenuItem-Resource-OpenInBrowser";
        public const string ResourceSubMenuOpenInAdminConsoleId = "MenuItem-Resource-OpenInAdminConsole";

        /// <summary>
        /// More and Troubleshoot items; the Troubleshoot- identifiers name Troubleshoot's children.
        /// </summary>
        public const string MoreId = "MenuItem-More";
        public const string TroubleshootId = "MenuItem-Troubleshoot";
        public const string TroubleshootVersionId = "MenuItem-Troubleshoot-AppVersion";
        public const string TroubleshootCopyId = "MenuItem-Troubleshoot-Copy";
        public const string TroubleshootCrashReportsId = "MenuItem-Troubleshoot-CrashReports";
        public const string TroubleshootLogsId = "MenuItem-Troubleshoot-Logs";
        public const string TroubleshootShareId = "MenuItem-Troubleshoot-ShareWithDev";

        /// <summary>
        /// About entries, all sharing the MenuItem-About- prefix.
        /// </summary>
        public const string HowItWorksId = "MenuItem-About-HowItWorks";
        public const string DocumentationId = "MenuItem-About-Documentation";
        public const string CopyrightId = "MenuItem-About-Copyright";
        public const string PrivacyPolicyId = "MenuItem-About-PrivacyPolicy";
        public const string TermsOfServiceId = "MenuItem-About-TermsOfService";
        public const string OpenSourceAttributionsId = "MenuItem-About-OpenSourceAttributions";

        /// <summary>
        /// Controls of the Join Network window use the JoinNetwork- prefix instead of MenuItem-.
        /// </summary>
        public const string JoinNetworkWindowId = "JoinNetwork-WindowId";
        public const string JoinNetworkNetworkTextBoxId = "JoinNetwork-NetworkTextBoxId";
        public const string JoinNetworkErrorLabelId = "JoinNetwork-ErrorLabelId";
        public const string JoinNetworkJoinNetworkButtonId = "JoinNetwork-JoinNetworkButtonId";
        public const string JoinNetworkSupportButtonId = "JoinNetwork-SupportButtonId";
    }
}
