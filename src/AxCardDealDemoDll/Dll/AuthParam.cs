/*
 * Pairs an M1 authentication mode with a key: either the given byte array as is, or six bytes made
 * from a string by AxCardDealApi.string2hex.
 */
namespace AxCardDealDemoDll.Dll
{
    public struct AuthParam
    {
        public M1_AUTH_MODE mode;
        public byte[] key;

        public AuthParam(M1_AUTH_MODE _mode, byte[] _key)
        {
            mode = _mode;
            key = _key;
        }

        public AuthParam(M1_AUTH_MODE _mode, string strkey)
        {
            mode = _mode;
            key = new byte[6];
            AxCardDealApi.string2hex(strkey, key, 6);
        }

    }
}
