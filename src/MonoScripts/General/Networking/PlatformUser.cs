using System;

/// <summary>
/// Serializable user record with an id, a name that defaults to empty, and a nested CurrentUser
/// reference.
/// </summary>
[Serializable]
public class PlatformUser
{
    public PlatformUserId PlatformUserId;
    public string Name = "";
    public PlatformUser CurrentUser;
}
