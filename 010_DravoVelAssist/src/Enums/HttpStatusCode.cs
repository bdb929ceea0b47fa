namespace DravoVel.Assist.Enums
{
    /// <summary>
    /// HttpResult.StatusCode: Success once a response body has been read, Failed otherwise.
    /// </summary>
    public enum HttpStatusCode
    {
        Success = 0,
        Failed = 1,
    }
}
