/*
 * Keeps the newest items up to a fixed capacity, overwriting the oldest once full, and returns
 * them oldest first. Every public call takes one lock, and Get reuses one cached array until the
 * next Add.
 */
using System.Collections.Generic;
using Chat.RpcDefine;
using Online.Common;
using Online.RPC;

namespace Chat
{
  /// <summary>
  /// Ringバッファ
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class RingBuffer<T>
  {
    private T[] cache;
    private T[] items;
    /// <summary>
    /// offset is the next slot to write; fill is the stored count, capped at the capacity.
    /// </summary>
    private int offset;
    private int fill;
    public RingBuffer( int size )
    {
      this.items = new T[ size ];
    }
    object lockObject = new object();
    /// <summary>
    /// 要素を追加する
    /// </summary>
    /// <param name="item"></param>
    public void Add( T item )
    {
      lock ( lockObject )
      {
        add( item );
        cache = null;
      }
    }
    public void Add( T[] xs )
    {
      lock ( lockObject )
      {
        foreach ( var x in xs )
        {
          add( x );
        }
        cache = null;
      }
    }
    /// <summary>
    /// 要素を取得する
    /// </summary>
    /// <returns></returns>
    public T[] Get()
    {
      lock ( lockObject )
      {
        if ( cache == null )
        {
          cache = get().ToArray();
        }
        return cache;
      }
    }
    private void add( T item )
    {
      items[ offset ] = item;
      offset++;
      if ( offset >= items.Length )
      {
        offset = 0;
      }
      if ( fill < items.Length )
      {
        fill++;
      }
    }
    /// <summary>
    /// リストに変換
    /// </summary>
    /// <returns></returns>
    private List<T> get()
    {
      var list = new List<T>( this.items.Length );
      // While not full, offset equals fill, so this loop is empty. Once full, it yields the oldest
      // run: size 3 after adding a, b, c, d holds [d,b,c] with offset 1, giving b, c, d.
      for ( int i = offset ; i < fill ; ++i )
      {
        var item = items[ i ];
        list.Add( item );
      }
      for ( int i = 0 ; i < offset ; ++i )
      {
        var item = items[ i ];
        list.Add( item );
      }
      return list;
    }
  }
}
