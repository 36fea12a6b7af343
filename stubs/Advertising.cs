// Stand-in for the maker's advertising service: the texts and links the advert line shows while the
// program is unregistered. It holds one placeholder advert and reaches no server.
namespace Aldato
{
    public class Advertising
    {
        public static string[] m_AdText = { "Placeholder advert" };
        public static string[] m_AdLink = { "http://localhost/" };

        public Advertising(int productId, string version)
        {
        }
    }
}
