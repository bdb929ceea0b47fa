/*
 * Plain data shapes for an account risk exchange: a request bundling risk log entries with an
 * apply reason and contact, a success/code/msg result, and a status result wrapping an id and its
 * outcome. Names are lower camelCase with no JSON attributes, so the serializer matches them as
 * written.
 */
namespace DravoVel.Model.Entity.AccountRisk
{
    using System.Collections.Generic;

    public class AccountRiskModel
    {
        public List<AccountRiskModel_Detail>? userRiskLogList { get; set; }
        public string? applyReason { get; set; }
        public string? contact { get; set; }
    }

    /// <summary>
    /// One logged event; every field, including violationTime, is a nullable string with no parsing
    /// done here.
    /// </summary>
    public class AccountRiskModel_Detail
    {
        public string? source { get; set; }

        public string? productCode { get; set; }

        public string? hardwareId { get; set; }

        public string? securityModel { get; set; }

        public string? dispositionResult { get; set; }

        public string? violationReason { get; set; }

        public string? sensitiveWord { get; set; }

        public string? input { get; set; }

        public string? output { get; set; }

        public string? language { get; set; }

        public string? violationTime { get; set; }
    }

    public class AccountRiskResult
    {
        public bool success { get; set; }

        public string? code { get; set; }

        public string? msg { get; set; }
    }

    /// <summary>
    /// The outcome of a risk review for one evritraId.
    /// </summary>
    public class AccountRiskStatus
    {
        public string? evritraId { get; set; }

        public string? handleResult { get; set; }
    }

    /// <summary>
    /// data is null when absent, so check it before reading handleResult.
    /// </summary>
    public class AccountRiskStatusResult
    {
        public bool success { get; set; }
        
        public AccountRiskStatus? data { get; set; }
    }

}
