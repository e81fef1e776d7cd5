// Stand-in for the generated store-key class GooglePlayTangle: it holds no key.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
