using System;
using System.Buffers.Binary;

/// <summary>
/// A fixed-size buffer with one cursor for reading and writing, in network byte order.
/// Length is the end of the written data, BytesAvailable the unread data from Position to Length,
/// BytesRemaining the free room after Length. Compact moves the unread data to the start.
/// </summary>
public class ByteBuffer
{
    private byte[] mData;   //存储区
    private int mPosition;  //读写位置
    private int mLength;    //已写入数据的长度

    public ByteBuffer(int capacity)
    {
        mData = new byte[capacity];
    }

    public byte[] Data
    {
        get { return mData; }
    }

    public int Length
    {
        get { return mLength; }
    }

    public int Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    public int BytesAvailable
    {
        get { return mLength - mPosition; }
    }

    public int BytesRemaining
    {
        get { return mData.Length - mLength; }
    }

    public void Write(Int32 value)
    {
        BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(mData, mPosition, 4), value);
        MoveAfterWrite(4);
    }

    public void Write(Int64 value)
    {
        BinaryPrimitives.WriteInt64BigEndian(new Span<byte>(mData, mPosition, 8), value);
        MoveAfterWrite(8);
    }

    public void Write(byte[] bytes)
    {
        Write(bytes, bytes.Length, 0);
    }

    /// <summary>
    /// Writes the first length bytes of bytes at offset bytes past Position and leaves Position
    /// after them. SocketClient passes BytesAvailable, so new data goes after the unread data.
    /// </summary>
    public void Write(byte[] bytes, int length, int offset)
    {
        Array.Copy(bytes, 0, mData, mPosition + offset, length);
        mPosition += offset;
        MoveAfterWrite(length);
    }

    public void Read(out Int32 value)
    {
        value = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(mData, MoveForRead(4), 4));
    }

    public void Read(out Int64 value)
    {
        value = BinaryPrimitives.ReadInt64BigEndian(new ReadOnlySpan<byte>(mData, MoveForRead(8), 8));
    }

    public void Read(out byte[] value, int length)
    {
        value = new byte[length];
        Array.Copy(mData, MoveForRead(length), value, 0, length);
    }

    public void Compact()
    {
        int available = BytesAvailable;
        Array.Copy(mData, mPosition, mData, 0, available);
        mPosition = 0;
        mLength = available;
    }

    public void Clear()
    {
        mPosition = 0;
        mLength = 0;
    }

    private void MoveAfterWrite(int count)
    {
        mPosition += count;
        if (mPosition > mLength)
        {
            mLength = mPosition;
        }
    }

    //返回读取起点并移动读写位置，不够读时抛出异常
    private int MoveForRead(int count)
    {
        if (count < 0 || count > BytesAvailable)
        {
            throw new IndexOutOfRangeException("ByteBuffer: " + count + " bytes wanted, " + BytesAvailable + " available");
        }
        int start = mPosition;
        mPosition += count;
        return start;
    }
}
