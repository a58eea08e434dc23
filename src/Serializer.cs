/*
 * Converts objects to and from byte arrays with BinaryFormatter. Vector3Serializer keeps a vector
 * as three floats in a [Serializable] class so vectors can go through these methods.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SerializerDeserializerExtensions
{
    public static byte[] Serializer(this object _object)
    {
        byte[] bytes;

        using (var stream = new MemoryStream())
        {
            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, _object);
            bytes = stream.ToArray();
          }
        return bytes;
    }

    public static T Deserializer<T>(this byte[] _byteArray)
    {
        T _object;

        using (var stream = new MemoryStream(_byteArray))
        {
            IFormatter formatter = new BinaryFormatter();
            // The cast throws InvalidCastException when the bytes hold a type other than T.
            _object = (T)formatter.Deserialize(stream);
        }

        return _object;
    }

}

[Serializable]
public class Vector3Serializer
{
    public float x, y, z;

    public Vector3Serializer()
    {

    }

    public Vector3Serializer(Vector3 v3)
    {
        Fill(v3);
    }

    public void Fill(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    /// <summary>
    /// Reading V3 builds a new Vector3, so changing the result leaves x, y and z unchanged; assign
    /// V3 to write them back.
    /// </summary>
    public Vector3 V3
    {
        get { return new Vector3(x, y, z); }
        set { Fill(value); }
    }
}
