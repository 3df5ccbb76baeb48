/*
 * Holds one favorite entry, a channel or a command, as plain fields: id, number, caption,
 * description, image path with an image flag, and an optional stream. It derives from
 * DependencyObject but defines no dependency properties, so setting a value raises no change
 * notification. The finalizer closes whatever stream is held when the object is collected.
 */
using System;
using System.Windows;

namespace ObreVel.Favorites
{
    public class Favorite : DependencyObject
    {
        /// <summary>
        /// A new instance starts as channel, because the backing field defaults to the first
        /// member.
        /// </summary>
        public enum FavoriteType
        {
            channel,
            command
        }
        
        /// <summary>
        /// This instance treats the stream as its own: the finalizer closes it, so a stream handed
        /// over here cannot be relied on once the favorite is unreachable.
        /// </summary>
        private System.IO.Stream _bitmapStream;
        private string _id;
        private FavoriteType _type;
        /// <summary>
        /// Only stored; nothing in this class ties it to ImagePath or BitmapStream.
        /// </summary>
        private bool _isImage;
        private string _imagePath;
        private int _number;
        private string _description;
        private string _caption;

        ~Favorite()
        {
            //close stream
            if (_bitmapStream != null)
            {
                _bitmapStream.Close();
            }
        }

        /// <summary>
        /// The setter only swaps the reference and does not close or dispose the stream it
        /// previously held.
        /// </summary>
        public System.IO.Stream BitmapStream
        {
            get
            {
                return _bitmapStream;
            }
            set
            {
                _bitmapStream = value;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public FavoriteType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool IsImage
        {
            get
            {
                return _isImage;
            }
            set
            {
                _isImage = value;
            }
        }

        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
            }
        }

        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }
    }
}
