/*
 * Stores the camera list and application settings as JSON files in one folder under the user's
 * local application data directory, creating the folder on first write. Enums are written as
 * camel-case names, and numeric enum values are also accepted when reading. Each camera's user
 * name, password and MAC address are Rijndael-encrypted and Base64-encoded before the camera list
 * is serialized, and decrypted after it is deserialized; the application config skips that step.
 * Both load methods return null when the file is missing or cannot be parsed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using NLog;

namespace WebCamDriver.Models.Middlewares
{
    public class FileIO : IFileIO
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        public static FileIO Instance { get; } = new FileIO();

        /// <summary>
        /// Ends with a backslash so file names can be appended directly, e.g. _directoryPath +
        /// "CameraList.json".
        /// </summary>
        private readonly string _directoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Acme\\WebcamDriver\\";
        private readonly string _cameraListFileName = "CameraList.json";
        private readonly string _applicationConfigFileName = "ApplicationConfig.json";
        /// <summary>
        /// Its UTF-8 bytes supply both the key and the IV for the camera list field encryption.
        /// Changing this string makes every previously saved encrypted field unreadable, and it
        /// must be at least 16 bytes long or the Array.Copy calls throw.
        /// </summary>
        private readonly string _dummyName = "https://www.acme.example/";
        private readonly System.Text.Json.JsonSerializerOptions jsonOptions = new System.Text.Json.JsonSerializerOptions();

        private FileIO()
        {
            // Enum names are written in camel case, and the second argument lets numeric enum
            // values be read as well.
            jsonOptions.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true));
        }

        #region カメラ一覧情報

        /// <summary>カメラ一覧情報ファイルを保存する</summary>
        /// <param name="cameraList">カメラ一覧情報</param>
        public void SaveCameraListToJson(CameraList cameraList)
        {
            try
            {
                // Encryption runs before serialization, so only the encrypted copy reaches disk. A
                // null cameraList is written as the JSON literal null, which a later load turns
                // back into null.
                WriteStringFile(_directoryPath, _directoryPath + _cameraListFileName, System.Text.Json.JsonSerializer.Serialize(EncryptDecryptCameraListParameters(cameraList, true), jsonOptions));
            }
            catch (IOException e)
            {
                Logger.Error("Save camera list json IO error: " + e.Message);
                throw e;
            }
            catch (System.Exception e)
            {
                Logger.Error("Save camera list json error: " + e.Message);
            }
        }

        /// <summary>カメラ一覧情報ファイルを取得する</summary>
        /// <returns>カメラ一覧情報を返す</returns>
        public CameraList LoadCameraListFromJson()
        {
            // ReadStringFile runs outside the try, so an error reading an existing file propagates
            // to the caller; only a missing file gives null here.
            var inputJsonString = ReadStringFile(_directoryPath + _cameraListFileName);
            if (inputJsonString != null)
            {
                try
                {
                    var cameraList = System.Text.Json.JsonSerializer.Deserialize<CameraList>(inputJsonString, jsonOptions);
                    // Fields that are not valid Base64 or fail to decrypt come back as empty
                    // strings rather than failing the whole load.
                    var decryptedCameraList = EncryptDecryptCameraListParameters(cameraList, false);
                    return decryptedCameraList;
                }
                catch (System.Exception e)
                {
                    Logger.Error("Load camera list json error: " + e.Message);
                    return null;
                }
            }
            else
            {
                Logger.Info("Not exist camera list json");
                return null;
            }
        }

        #endregion

        #region アプリ設定情報

        /// <summary>アプリ設定情報ファイルを保存する</summary>
        /// <param name="applicationConfig">アプリ設定情報</param>
        public void SaveApplicationConfigToJson(ApplicationConfig applicationConfig)
        {
            try
            {
                WriteStringFile(_directoryPath, _directoryPath + _applicationConfigFileName, System.Text.Json.JsonSerializer.Serialize(applicationConfig, jsonOptions));
            }
            catch (IOException e)
            {
                Logger.Error("Save app config json IO error: " + e.Message);
                throw e;
            }
            catch (System.Exception e)
            {
                Logger.Error("Save app config json error: " + e.Message);
            }
        }

        /// <summary>アプリ設定情報ファイルを取得する</summary>
        /// <returns>アプリ設定情報を返す</returns>
        public ApplicationConfig LoadApplicationConfigFromJson()
        {
            // Same flow as the camera list load but without decryption; a read error on an
            // existing file propagates, while bad JSON is logged and gives null.
            var inputJsonString = ReadStringFile(_directoryPath + _applicationConfigFileName);
            if (inputJsonString != null)
            {
                try
                {
                    var cameraList = System.Text.Json.JsonSerializer.Deserialize<ApplicationConfig>(inputJsonString, jsonOptions);
                    return cameraList;
                }
                catch (System.Exception e)
                {
                    Logger.Error("Load app config list json error: " + e.Message);
                    return null;
                }
            }
            else
            {
                Logger.Info("Not exist app config json");
                return null;
            }
        }

        #endregion

        /// <summary>文字列ファイルを出力する</summary>
        /// <param name="outputDirectoryPath">フォルダパス</param>
        /// <param name="outputFilePath">文字列を出力するファイルパス</param>
        /// <param name="outputItem">出力する文字列</param>
        internal void WriteStringFile(string outputDirectoryPath, string outputFilePath, string outputItem)
        {
            Logger.Info("Write file: " + outputDirectoryPath + ", " + outputFilePath);
            //フォルダが存在しない場合、フォルダを作成
            CreateSettingFileDirectory(outputDirectoryPath);

            try
            {
                // FileMode.Create truncates any existing file, so each save fully replaces the
                // previous content. WriteLine adds a newline after the JSON.
                using (FileStream fs = new FileStream(outputFilePath, FileMode.Create))
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine(outputItem);
                }
            }
            catch (IOException e)
            {
                Logger.Error(e, outputFilePath);
                throw e;
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.Error(e, outputFilePath);
                throw e;
            }
        }

        /// <summary>文字列ファイルを読み込む</summary>
        /// <param name="inputPath">ファイルパス</param>
        private string ReadStringFile(string inputPath)
        {
            Logger.Info("Read file: " + inputPath);
            string outputString = null;

            // A missing file yields null, which both load methods treat as "not saved yet".
            if (File.Exists(inputPath))
            {
                using (StreamReader sr = new StreamReader(inputPath))
                {
                    outputString = sr.ReadToEnd();
                }
            }

            return outputString;
        }

        #region 共通

        private void CreateSettingFileDirectory(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        #endregion

        /// <summary>
        /// Builds a new list rather than modifying the input; only the three credential and
        /// identity fields are transformed. Any property added to CameraInfomation must also be
        /// copied here, or it is lost on every save and load.
        /// </summary>
        private CameraList EncryptDecryptCameraListParameters(CameraList cameraList, bool isEncrypt)
        {
            if (cameraList == null)
            {
                Logger.Error("EncryptDecryptCameraListParameters() failed.():Camera list is null.");
                return null;
            }
            // A null Cameras collection makes Select throw, which the save and load methods catch
            // and log.
            var encryptDecryptCameraList = new CameraList
            {
                Cameras = cameraList.Cameras.Select(c => new CameraInfomation
                {
                    CameraName = c.CameraName,
                    FirmVersion = c.FirmVersion,
                    IpV4 = c.IpV4,
                    IsSsl = c.IsSsl,
                    MacAddress = isEncrypt ? EncryptStringToBase64(c.MacAddress) : DecryptBase64ToString(c.MacAddress),
                    ModelName = c.ModelName,
                    Password = isEncrypt ? EncryptStringToBase64(c.Password) : DecryptBase64ToString(c.Password),
                    Port = c.Port,
                    RTSPPortNo = c.RTSPPortNo,
                    Protocol = c.Protocol,
                    UserName = isEncrypt ? EncryptStringToBase64(c.UserName) : DecryptBase64ToString(c.UserName),
                    IsGuest = c.IsGuest,
                    CameraCount = c.CameraCount
                }).ToList()
            };
            return encryptDecryptCameraList;
        }

        private string EncryptStringToBase64(string input)
        {
            // Null and empty both become an empty string, so a null field saved and reloaded comes
            // back as "" rather than null.
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            string output = string.Empty;
            try
            {
                var rijndael = Rijndael.Create();
                // Zero padding fills the last block with NUL bytes, which DecryptBase64ToString
                // trims off. A value that really ends with NUL characters therefore loses them on
                // reload.
                rijndael.Padding = PaddingMode.Zeros;
                // Picks the smallest legal key and block size, 128 bits each, giving 16-byte key
                // and IV arrays. Decryption must use exactly these settings.
                rijndael.KeySize = rijndael.LegalKeySizes[0].MinSize;
                rijndael.BlockSize = rijndael.LegalBlockSizes[0].MinSize;
                var key = new byte[rijndael.KeySize / 8];
                var iv = new byte[rijndael.BlockSize / 8];

                // Key and IV are the leading bytes of _dummyName's UTF-8 encoding, so the same
                // input always produces the same Base64 output.
                var word = new StringBuilder(_dummyName, 32);
                System.Array.Copy(System.Text.Encoding.UTF8.GetBytes(word.ToString()), key, rijndael.KeySize / 8);
                System.Array.Copy(System.Text.Encoding.UTF8.GetBytes(word.ToString()), iv, rijndael.BlockSize / 8);
                rijndael.Key = key;
                rijndael.IV = iv;

                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
                var sw = new StreamWriter(cs);
                try
                {
                    sw.Write(input);
                    sw.Flush();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Closing the CryptoStream writes the final padded block into ms. It must
                    // happen before ToArray, which still works on a closed MemoryStream. For
                    // example "abc" (3 bytes) pads to one 16-byte block and becomes 24 Base64
                    // characters.
                    cs.Close();
                    ms.Close();
                    output = Convert.ToBase64String(ms.ToArray());
                }

            }
            catch (CryptographicException ex)
            {
                Logger.Error("A Cryptographic error occurred: " + ex.Message);
            }
            return output;
        }

        private string DecryptBase64ToString(string input)
        {
            // Only null returns early; an empty string decodes to an empty buffer and yields an
            // empty result.
            if (input == null)
            {
                return string.Empty;
            }
            string output = string.Empty;
            byte[] buffer;
            try
            {
                // Text that is not valid Base64 is logged and returned as an empty string.
                buffer = Convert.FromBase64String(input);
            }
            catch (Exception ex)
            {
                Logger.Error("A base64 convert error occurred: " + ex.Message);
                return string.Empty;
            }

            try
            {
                // Settings must match EncryptStringToBase64 exactly, or decryption produces
                // garbage or throws.
                var rijndael = Rijndael.Create();
                rijndael.Padding = PaddingMode.Zeros;
                rijndael.KeySize = rijndael.LegalKeySizes[0].MinSize;
                rijndael.BlockSize = rijndael.LegalBlockSizes[0].MinSize;
                var key = new byte[rijndael.KeySize / 8];
                var iv = new byte[rijndael.BlockSize / 8];

                var word = new StringBuilder(_dummyName, 32);
                Array.Copy(Encoding.UTF8.GetBytes(word.ToString()), key, rijndael.KeySize / 8);
                Array.Copy(Encoding.UTF8.GetBytes(word.ToString()), iv, rijndael.BlockSize / 8);
                rijndael.Key = key;
                rijndael.IV = iv;

                var ms = new MemoryStream(buffer);
                ms.Position = 0;
                var cs = new CryptoStream(ms, rijndael.CreateDecryptor(), CryptoStreamMode.Read);
                var sr = new StreamReader(cs);
                try
                {
                    cs.Flush();
                    // Any failure while reading is swallowed, leaving output as an empty string.
                    output = sr.ReadToEnd();
                }
                catch (Exception)
                {
                }
                finally
                {
                    sr.Close();
                    cs.Close();
                    ms.Close();
                }
            }
            catch (CryptographicException ex)
            {
                Logger.Error("A Cryptographic error occurred: " + ex.Message);
            }

            // Removes the NUL bytes left by zero padding at both ends. For example "abc" decrypts
            // to "abc" followed by 13 NULs and is returned as "abc".
            return output.Trim('\0');
        }
    }
}
