using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

/// <summary>
/// The password hash, the challenge crypt and the wire form: one message a line, "TypeName {json}".
/// </summary>
public static class MsgHead
{
    private static readonly JsonSerializerOptions ms_options = new JsonSerializerOptions { IncludeFields = true };

    /// <summary>The lower-case hex MD5 of name and password.</summary>
    public static void hash_passwd(string name, string pwd, ref string hashed)
    {
        hashed = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(name + pwd))).ToLowerInvariant();
    }

    /// <summary>dst = src XOR key1 XOR key2, byte by byte, the keys repeating; dst is made when null or short.</summary>
    public static void SimpleCrypt(byte[] src, byte[] key1, byte[] key2, ref byte[] dst)
    {
        if (dst == null || dst.Length < src.Length)
            dst = new byte[src.Length];
        for (int i = 0; i < src.Length; i++)
            dst[i] = (byte)(src[i] ^ key1[i % key1.Length] ^ key2[i % key2.Length]);
    }

    public static string Encode(object msg)
    {
        return msg.GetType().Name + " " + JsonSerializer.Serialize(msg, msg.GetType(), ms_options);
    }

    public static object Decode(string line)
    {
        int space = line.IndexOf(' ');
        Type type = typeof(MsgHead).Assembly.GetType(line.Substring(0, space), true);
        return JsonSerializer.Deserialize(line.Substring(space + 1), type, ms_options);
    }
}
