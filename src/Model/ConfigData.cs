/*
 * Defines data contracts for a JSON config that holds an optional discovery block and an optional
 * Wi-Fi block, plus a generic helper that turns a data contract into JSON text and back.
 * JsonHelper writes an object through DataContractJsonSerializer into a memory stream and decodes
 * the bytes as UTF-8, and reading goes the other way. No DataMember sets a Name, so each JSON key
 * is the member name exactly as written.
 */
using System.Runtime.Serialization;
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Scan2Config.Model
{
    [DataContract]
    class ConfigData
    {
        /// <summary>
        /// Left out of the JSON when null, so a config may carry only the Wi-Fi block.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DXUDiscovery dxu;

        [DataMember(EmitDefaultValue = false)]
        public WifiConfig wifi;
    }

    [DataContract]
    class DXUDiscovery
    {
        [DataMember(EmitDefaultValue = false)]
        public string ip { get; set; }
         
        /// <summary>
        /// Left out when 0, because 0 is the default value of an int.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int port { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string manifest { get; set; }
    }

    [DataContract]
    class WifiConfig
    {
        [DataMember(EmitDefaultValue = false)]
        public string ssid { get; set; }
        
        /// <summary>
        /// Written even when 0, unlike the string members, so a reader always finds this key.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public int sec { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string pwd { get; set; }

        //EAP
        [DataMember(EmitDefaultValue = true)]
        public int eap { get; set; }

        [DataMember(EmitDefaultValue = true)]
        public int p2a { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string cc { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string uc { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string aid { get; set; }

        [DataMember(EmitDefaultValue = true)]
        public int pro { get; set; }

        //Settings
        [DataMember(EmitDefaultValue = true)]
        public int iptype { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string staticip { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string gateway { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string npl { get; set; }
    }

    [DataContract]
    class JsonAttributes
    {        
        [DataMember(EmitDefaultValue = false)]
        public string typ { get; set; }

        /// <summary>
        /// Capitalised, unlike the other members, so its JSON key is "Id".
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Id { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string val { get; set; }

    }

    class JsonHelper
    {
        /// <summary>
        /// Serializes t to a JSON string.
        /// </summary>
        public static string JsonSerializer<T>(T t)
        {
            var ser = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                ser.WriteObject(ms, t);
                // The serializer writes UTF-8 JSON into the stream, so decoding the whole buffer
                // gives back the text.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }


        /// <summary>
        /// Deserializes a T from a JSON string.
        /// </summary>
        public static T JsonDeserialize<T>(string jsonString)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            // A null jsonString throws from GetBytes, and malformed JSON throws from ReadObject.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return (T)ser.ReadObject(ms);
            }
        }
    }
}
