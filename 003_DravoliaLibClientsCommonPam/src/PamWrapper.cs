namespace Dravolia.LibClientsCommon.Pam;

public partial class PamWrapper : IPamWrapper {}
