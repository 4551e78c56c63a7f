namespace a0cEKp8GJb4JcUsDZPt
{
    using System.IO;

    internal interface IStorageSource
    {
        Stream Read();
        void Write(Stream stream);
        object GetStoredObject();
    }
}
