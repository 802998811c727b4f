// Stands in for the native types of the network engine library that CydaVio's SdwanWrapper calls
// through Module1: opaque handles, and the enums and event callback of its C interface.

/// <summary>
/// Opaque engine handle; Module1 never reads through it, it only keys the engine's state.
/// </summary>
public struct sdwan_base
{
}

public struct _PktMgrCtx
{
}

public struct _PktDevice
{
}

public enum _PktDeviceType
{
}

public enum sdwan_logout_type_t
{
}

public enum sdwan_option_t
{
}

public enum sdwan_full_tunnel_err_type
{
}

/// <summary>
/// The numbers are those of the client's SdwanState.
/// </summary>
public enum sdwan_state_t
{
    SDWAN_STATE_IDLE,
    SDWAN_STATE_CONNECTING,
    SDWAN_STATE_AUTHENTICATING,
    SDWAN_STATE_READY,
    SDWAN_STATE_RECONNECTING,
    SDWAN_STATE_ERROR
}

public enum sdwan_event_t
{
    /// <summary>a: sdwan_state_t.</summary>
    SDWAN_EVENT_STATE,
    /// <summary>a: log level (0 emerg .. 7 debug), text: the line.</summary>
    SDWAN_EVENT_LOG,
    /// <summary>a: OAuth type (0 authorize, 1 re-authorize), text: the sign-in URL.</summary>
    SDWAN_EVENT_OAUTH_STARTED,
    /// <summary>a: OAuth type, b: error code (0 is success), text: error message.</summary>
    SDWAN_EVENT_OAUTH_FINISHED,
    /// <summary>a: notification type, b: its value.</summary>
    SDWAN_EVENT_NOTIFY,
    /// <summary>text: the user and resources as JSON.</summary>
    SDWAN_EVENT_SD_UPDATE
}

public unsafe delegate void sdwan_event_fn(sdwan_event_t type, long a, long b, sbyte* text);
