namespace Pritatro.ExternalServices.MGM
{
    /// <summary>
    /// Body of an MGM group request: the group object under the "group" key, as the server's
    /// reply carries it.
    /// </summary>
    public class RequestWrapper<T>
    {
        public T group { get; }

        public RequestWrapper(T group)
        {
            this.group = group;
        }
    }
}
