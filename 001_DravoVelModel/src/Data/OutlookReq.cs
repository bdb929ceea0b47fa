/*
 * Carries an id, a success flag and a nullable flag; no JSON names are set.
 */
namespace DravoVel.Model.Data
{
    public class OutlookReq
    {
        public string? Id { get; set; }
        public bool IsSucceed { get; set; }
        public bool? IsAddedKB { get; set; }
    }
}
