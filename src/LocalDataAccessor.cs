using UnityEngine;

/// <summary>
/// The guest account saved for each server group.
/// </summary>
public static class LocalDataAccessor
{
    public static void saveGuestAccPassByGroupId(string gid, string account, string password)
    {
        PlayerPrefs.SetString(E_LOCAL_DATA.guest_account + "_" + gid, account);
        PlayerPrefs.SetString(E_LOCAL_DATA.guest_password + "_" + gid, password);
    }

    /// <summary>{account, password}, or null when the group has no guest.</summary>
    public static string[] getGuestAccPassByGroupId(string gid)
    {
        string account = PlayerPrefs.GetString(E_LOCAL_DATA.guest_account + "_" + gid);
        if (string.IsNullOrEmpty(account))
            return null;
        return new string[] { account, PlayerPrefs.GetString(E_LOCAL_DATA.guest_password + "_" + gid) };
    }
}
