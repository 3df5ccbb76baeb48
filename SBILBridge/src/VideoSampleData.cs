/*
 * Describes one video frame: its size and bit depth copied from a bitmap header, and the address
 * and length of its pixel bytes.
 */
using System;

namespace SBILBridge
{
   public class VideoSampleData : Disposable
   {
      internal unsafe VideoSampleData(tagBITMAPINFOHEADER *headerPtr, byte *dataPtr, uint dataSize)
      {
         // biHeight keeps its sign, so a top-down 640x480 frame reports a Height of -480.
         m_width         = headerPtr->biWidth;
         m_height        = headerPtr->biHeight;
         m_bitsPerPixel  = headerPtr->biBitCount;
         // Only the address is stored, not the bytes, and disposal frees nothing, so the buffer's
         // lifetime belongs to whoever owns the native memory.
         m_pixelsPtr     = new IntPtr(dataPtr);
         // A size above int.MaxValue comes out negative after this cast.
         m_pixelDataSize = (int)dataSize;
      }

      #region Dispose
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               // Nothing to do here.
            }
            finally
            {
               base.Dispose(true);
            }
         }
         else
         {
            base.Dispose(false);
         }
      }
      #endregion

      #region Member Properties
      public int Width {
         get {
            return m_width;
         }
      }

      public int Height {
         get {
            return m_height;
         }
      }

      public IntPtr Pixels {
         get {
            return m_pixelsPtr;
         }
      }

      public int PixelDataSize {
         get {
            return m_pixelDataSize;
         }
      }

      public int BitsPerPixel {
         get {
            return m_bitsPerPixel;
         }
      }
      #endregion

      private int    m_width;
      private int    m_height;
      private int    m_bitsPerPixel;
      private IntPtr m_pixelsPtr;
      private int    m_pixelDataSize;
   }
}
