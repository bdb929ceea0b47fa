/*
 * One slide page: an image reference, a source name and a page count held as a string.
 */
using DravoVel.Framework.Binding;

namespace DravoVel.Model.Entity
{
    public class PPTModel
    {
        public string PageImage { get; set; }

        public string FromName { get; set; }

        public string PageCount { get; set; }
    }
}
