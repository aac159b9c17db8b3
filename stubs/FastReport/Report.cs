// Stand-in for FastReport's FastReport.Report (FastReport is not served here): a plain renderer
// that fills each [name] of the template text with its parameter's value.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FastReport
{
    public class Report : System.IDisposable
    {
        private string template;
        private string prepared;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Load(Stream stream)
        {
            template = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }

        public void SetParameterValue(string name, object value)
        {
            parameters[name] = value;
        }

        public void Prepare()
        {
            var text = new StringBuilder(template);
            foreach (var parameter in parameters)
                text.Replace("[" + parameter.Key + "]", parameter.Value == null ? "" : parameter.Value.ToString());
            prepared = text.ToString();
        }

        /// <summary>
        /// A report never loaded and prepared writes nothing.
        /// </summary>
        public void SavePrepared(Stream stream)
        {
            if (prepared == null)
                return;
            byte[] bytes = Encoding.UTF8.GetBytes(prepared);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Lets go of the template and the prepared text.
        /// </summary>
        public void Dispose()
        {
            template = prepared = null;
        }
    }
}
