/*
 * Contract for an object whose state round-trips through a string.
 */
namespace SSMS.Driver
{
    public interface IReversableMapContext
    {
        string Serialise();
        void Deserialise(string data);
    }
}
