/// <summary>
/// Holds an sdwan_base pointer, an untyped pointer, a URL and an OAuth type, all stored as the
/// constructor receives them.
/// </summary>
class AppOAuthData
{
    unsafe public sdwan_base* @base;
    unsafe public void* arg;
    public string url;
    public sdwan_oauth_type_t oauth_type;

    unsafe public AppOAuthData(sdwan_base* @base, void* arg, string url, sdwan_oauth_type_t oauth_type)
    {
        // Only the pointer addresses are kept; the memory they point to is neither copied nor
        // tracked here.
        this.@base = @base;
        this.arg = arg;
        this.url = url;
        this.oauth_type = oauth_type;
    }
}
