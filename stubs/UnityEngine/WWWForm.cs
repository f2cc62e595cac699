// Stand-in for Unity's WWWForm: fields go as a url-encoded form, or as multipart once a file is
// added.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, it has no headers or data properties, AddBinaryData takes no mime type, and
    /// file parts get no content type of their own.
    /// </summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, KeyValuePair<string, byte[]>>> files = new List<KeyValuePair<string, KeyValuePair<string, byte[]>>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            files.Add(new KeyValuePair<string, KeyValuePair<string, byte[]>>(fieldName, new KeyValuePair<string, byte[]>(fileName, contents)));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }
            MultipartFormDataContent content = new MultipartFormDataContent();
            fields.ForEach(f => content.Add(new StringContent(f.Value ?? string.Empty), f.Key));
            files.ForEach(f => content.Add(new ByteArrayContent(f.Value.Value), f.Key, f.Value.Key));
            return content;
        }
    }
}
