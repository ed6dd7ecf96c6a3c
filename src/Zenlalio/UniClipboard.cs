/*
 * Static clipboard facade that forwards SetText and GetText to one shared IBoard. The board getter
 * builds an AndroidBoard on first access and reuses it, and EditorBoard offers the same two calls
 * over Unity's system copy buffer.
 */
using UnityEngine;

namespace Zenlalio
{
	/// <summary>
	/// Clipboard
	/// </summary>
	public class UniClipboard
	{
		static IBoard _board;
		static IBoard board
		{
			get
			{
				// Created on first access; every later call reuses the same instance.
				if ( _board == null )
				{
					_board = new AndroidBoard();
				}
				return _board;
			}
		}

		/// <summary>
		/// クリップボードにテキストをセットする
		/// </summary>
		public static void SetText( string str )
		{
            Debug.Log( "SetText" );
            board.SetText( str );
		}

		/// <summary>
		/// クリップボードに格納されたテキストを取得する
		/// </summary>
		public static string GetText()
		{
			return board.GetText();
		}
	}

    /// <summary>
    /// 黒板
    /// </summary>
    class EditorBoard : IBoard
    {
        public void SetText( string str )
        {
            // Writes straight to Unity's GUIUtility.systemCopyBuffer.
            GUIUtility.systemCopyBuffer = str;
        }

        public string GetText()
        {
            return GUIUtility.systemCopyBuffer;
        }
    }

    /// <summary>
    /// Android用黒板
    /// </summary>
    class AndroidBoard : IBoard
	{
		/// <summary>
		/// The Java class handle is made when the board is constructed, and both methods call its
		/// static setText and getText.
		/// </summary>
		AndroidJavaClass cb = new AndroidJavaClass( "jp.ne.donuts.uniclipboard.Clipboard" );

        public void SetText( string str )
        {
            Debug.Log( "Set Text At AndroidBoard: " + str );
            cb.CallStatic( "setText", str );
        }

        public string GetText()
        {
            return cb.CallStatic<string>( "getText" );
        }
    }
}
