/*
 * Turns game data into encrypted bytes and back. Files hold a binary-serialized object graph, and
 * strings hold text. Both are encrypted with Rijndael in CBC mode under a 32-byte key, which
 * CreateKey derives from the device's unique identifier unless a key is supplied. Every ciphertext
 * starts with its 16-byte IV in the clear, so the decrypt methods read that prefix before building
 * the decryptor. String output is Base64 of that IV-plus-ciphertext blob. When a file is loaded,
 * every type name in it goes through SaveBinder before any object is created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

public class EncryptionManager
{
    /// <summary>
    /// Default salt for CreateKey when none is given. Rfc2898DeriveBytes throws for a salt shorter
    /// than 8 bytes, so any replacement must be at least that long in UTF-8.
    /// </summary>
    const string CONST_SALT = "1QAZ2WSX";

    /// <summary>
    /// Lets a save file name only the game's own types and the values and collections they are made
    /// of; a file that names any other type fails to load.
    /// </summary>
    sealed class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// These are the non-generic types allowed from outside the game's assembly, besides
        /// primitives. DateTime or decimal, for example, are neither primitive nor listed, so they
        /// are refused.
        /// </summary>
        static readonly Type[] c_types = { typeof(string), typeof(object) };
        /// <summary>
        /// These are the generic definitions a save may name. The two comparer types are looked up
        /// by name because they are not public. If the running runtime lacks one, GetType yields
        /// null, which never matches a real definition.
        /// </summary>
        static readonly Type[] c_generics = {
            typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(SortedList<,>),
            typeof(Comparer<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
            typeof(Comparer<>).Assembly.GetType("System.Collections.Generic.GenericComparer`1")
        };

        /// <summary>
        /// The formatter calls this for each type recorded in the stream. It resolves the
        /// assembly-qualified name and throws unless IsSaveType accepts it, so one refused or
        /// unresolvable type stops the whole load with a SerializationException.
        /// </summary>
        public override Type BindToType(string _assembly, string _type)
        {
            Type type = Type.GetType(_type + ", " + _assembly);
            if (type == null || !IsSaveType(type))
            {
                throw new SerializationException("Type not allowed in a save file: " + _type);
            }
            return type;
        }

        static bool IsSaveType(Type _type)
        {
            if (_type.IsGenericType)
            {
                // A generic type passes only if its definition is listed and each type argument
                // passes recursively. Dictionary<string,int> is accepted (string is listed, int is
                // primitive), while Dictionary<string,List<int>> is refused because List<> is not
                // listed.
                return Array.IndexOf(c_generics, _type.GetGenericTypeDefinition()) >= 0 && Array.TrueForAll(_type.GetGenericArguments(), IsSaveType);
            }
            // Anything defined in the same assembly as EncryptionManager passes, which is how the
            // game's own classes, structs and enums get through.
            return _type.IsPrimitive || Array.IndexOf(c_types, _type) >= 0 || _type.Assembly == typeof(EncryptionManager).Assembly;
        }
    }

    //--------------------------------------------------
    // METHODS:
    //--------------------------------------------------
    public static string ToBase64(byte[] _data)
    {
        // Used by EncryptString to turn the IV-plus-ciphertext bytes into text.
        return Convert.ToBase64String(_data);
    }

    public static byte[] FromBase64(string _data)
    {
        // Inverse of ToBase64; invalid Base64 makes Convert.FromBase64String throw a
        // FormatException.
        return Convert.FromBase64String(_data);
    }

    /// <summary>
    /// Derives a key with PBKDF2 (Rfc2898DeriveBytes) from the passkey and the UTF-8 bytes of the
    /// salt. The same passkey and salt always give the same key, which is what lets the default
    /// device-based key decrypt what it encrypted earlier.
    /// </summary>
    public static byte[] CreateKey(string _passkey, string _salt = null)
    {
        if (_salt == null)
        {
            _salt = CONST_SALT;
        }

        Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(_passkey, Encoding.UTF8.GetBytes(_salt));
        // 32 bytes gives the 256-bit Rijndael key the encrypt and decrypt methods assign.
        return derive.GetBytes(32);
    }

    //--------------------------------------------------
    // ENCRYPT:
    //--------------------------------------------------
    public static void EncryptFile(string _path, object _data, byte[] _key = null)
    {
        // Null data or an empty path writes nothing and raises no error.
        if (_data == null) { return; }
        if (_path == null || _path.Length <= 0) { return; }

        // Mono reads this variable to choose its reflection-based serializer. It is set before the
        // formatter is created, here and again in DecryptFile.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.Mode    = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.ISO10126;

            if (_key == null)
            {
                // Without an explicit key, the file can only be read back where
                // SystemInfo.deviceUniqueIdentifier returns the same value.
                _key = CreateKey(SystemInfo.deviceUniqueIdentifier);
            }

            rijndaelManaged.Key = _key;
            // A fresh random IV per save, so saving the same data twice gives different file
            // contents.
            rijndaelManaged.GenerateIV();

            // File layout is the IV in the clear, then the ciphertext; DecryptFile depends on this
            // order. FileMode.Create replaces any existing file.
            using (FileStream fileStream = new FileStream(_path, FileMode.Create))
            {
                fileStream.Write(rijndaelManaged.IV, 0, rijndaelManaged.IV.Length);
                // Disposing the CryptoStream at the end of this block writes the final padded
                // block before the file stream closes.
                using (CryptoStream cryptoStream = new CryptoStream(fileStream, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(cryptoStream, _data);
                }
            }
        }
    }
    
    //------------------
    // DECRYPT:
    //------------------
    public static object DecryptFile(string _path, byte[] _key = null)
    {
        // An empty path returns null, but a missing file throws from FileStream because of
        // FileMode.Open.
        if (_path == null || _path.Length <= 0) { return null; }
        
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        object data = null;
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.Mode    = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.ISO10126;

            if (_key == null)
            {
                _key = CreateKey(SystemInfo.deviceUniqueIdentifier);
            }

            rijndaelManaged.Key = _key;
            
            using (FileStream fileStream = new FileStream(_path, FileMode.Open))
            {
                byte[] IV = new byte[16];
                // Reads the IV prefix written by EncryptFile. The block size is 128 bits, so the
                // IV is 16 bytes.
                fileStream.Read(IV, 0, 16);
                rijndaelManaged.IV = IV;

                using (CryptoStream cryptoStream = new CryptoStream(fileStream, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Read))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // The binder is attached only when reading, so every type named in the file is
                    // checked before it is instantiated.
                    binaryFormatter.Binder = new SaveBinder();
                    // A wrong key is not detected beforehand; it surfaces as an exception from
                    // padding removal or from the formatter.
                    data = binaryFormatter.Deserialize(cryptoStream);
                }
            }
        }

        return data;
    }

    //--------------------------------------------------
    // ENCRYPT:
    //--------------------------------------------------
    public static string EncryptString(string _data, byte[] _key = null, byte[] _iv = null)
    {
        // Null or empty text returns null rather than an encrypted empty string.
        if (_data == null || _data.Length <= 0) { return null; }

        byte[] encrypted;
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.Mode    = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.ISO10126;

            if (_key == null)
            {
                _key = CreateKey(SystemInfo.deviceUniqueIdentifier);
            }

            rijndaelManaged.Key = _key;

            // Passing the same IV with the same key makes equal inputs encrypt to equal output. A
            // supplied IV must be 16 bytes or the setter throws.
            if (_iv == null)
            {
                rijndaelManaged.GenerateIV();
            }
            else
            {
                rijndaelManaged.IV = _iv;
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The IV is prepended so DecryptString can recover it from the first 16 bytes.
                memoryStream.Write(rijndaelManaged.IV, 0, rijndaelManaged.IV.Length);

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write))
                {
                    // StreamWriter defaults to UTF-8, matching the StreamReader in DecryptString.
                    // Disposing it also closes the CryptoStream, which flushes the final padded
                    // block into memoryStream before ToArray; ToArray still works on a closed
                    // MemoryStream.
                    using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(_data);
                    }

                    encrypted = memoryStream.ToArray();
                }
            }
        }

        // Example: text of 1 to 15 UTF-8 bytes pads to one 16-byte block, giving 16 IV bytes plus
        // 16 cipher bytes. That is 32 bytes, which becomes a 44-character Base64 string.
        return ToBase64(encrypted);
    }
    
    //------------------
    // DECRYPT:
    //------------------
    public static string DecryptString(string _encryption, byte[] _key = null)
    {
        // Accepts the Base64 form produced by EncryptString. A null string makes
        // Convert.FromBase64String throw ArgumentNullException.
        return DecryptString(FromBase64(_encryption), _key);
    }


    public static string DecryptString(byte[] _encryption, byte[] _key = null)
    {
        // Null or empty input returns null.
        if (_encryption == null || _encryption.Length <= 0) { return null; }

        string data = null;
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.Mode    = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.ISO10126;

            if (_key == null)
            {
                _key = CreateKey(SystemInfo.deviceUniqueIdentifier);
            }

            rijndaelManaged.Key = _key;

            using (MemoryStream memoryStream = new MemoryStream(_encryption))
            {
                byte[] IV = new byte[16];
                memoryStream.Read(IV, 0, 16);
                rijndaelManaged.IV = IV;

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Read))
                {
                    using (StreamReader streamReader = new StreamReader(cryptoStream))
                    {
                        data = streamReader.ReadToEnd();
                    }
                }
            }
        }

        return data;
    }
}
