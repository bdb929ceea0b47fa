/*
 * Holds a message's body, subject and recipient list under lowercase property names; the
 * constructor starts recipients as an empty list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DravoVel.Framework.Office
{
    public class Result
    {
        public string body { get; set; }
        public string subject { get; set; }
        public List<string> recipients { get; set; }
        public Result() {
            recipients = new List<string>();
        }
    }

}
