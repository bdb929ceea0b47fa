/*
 * Wraps a call's result of type T with an error flag, an error code and a message. HasError starts
 * false.
 */
namespace DravoVel.Model.Entity
{
    public class EntityResult<T>
    {
        public T? Result { get; set; }

        public bool HasError { get; set; } = false;

        public EntityResultErrorCode ErrorCode { get; set; }

        public string? ErrorMessage { get; set; }
    }
}
