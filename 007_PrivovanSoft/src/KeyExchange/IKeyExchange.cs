namespace KeyExchange
{
    internal interface IKeyExchange
    {
        void Initialize(dAacCeg7cmWZiFmhHMG.FTPv6Eg4pYLg9veHcTw p0);
        wSmSUgG8slNxxwvr9pM.te GetCredentials();
    }
}
