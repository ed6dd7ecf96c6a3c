namespace Zenlalio {

	/** Board(文字盤)になるためのインターフェイス */
	interface IBoard {
		/** 文字を表示する */
		void SetText(string str);

		/** 入力中の文字を取得する */
		string GetText();
	}
}
