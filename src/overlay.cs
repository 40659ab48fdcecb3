/*
 * Each frame reads a count from the source chosen by type and takes one decimal digit of it. The
 * texture is swapped and UIHider is informed only when that digit changes.
 */
using UnityEngine;

/// <summary>
/// This class displays one digit of a tracked counter by changing the texture of the 2d-canvas displayed.
/// Useful for displaying scoreboards.
/// </summary>
public class overlay : MonoBehaviour {
	private static string maintexstring = "_MainTex";

	public Texture2D[] symbols;
	public SymbolType type;
	public int digit;
	private int divValue;
	private int value;
	private Material mat;

	public int saveFileNumber;

	[HideInInspector]
	public int externalValue;

	private void Start() {
		// divValue is 10 to the power of digit, so digit = 1 with a count of 347 gives 347 / 10 %
		// 10 = 4.
		divValue = tenpow(digit);
		mat = GetComponent<Renderer>().material;
	}

	private int tenpow(int digit) {
		int result = 1;
		for (int i = 0; i < digit; i++) {
			result *= 10;
		}
		return result;
	}

	private int numberOfJinjos() {
		int result = 0;
		// Counts the jinjos saved under indices 1 to 5.
		for (int i = 1; i < 6; i++) {
			if (GameManager.instance.getJinjoFromSave(i)) {
				result++;
			}
		}
		return result;
	}

	private int getValueFromUser() {
		switch (type) {
			case SymbolType.floppy:
				return Floppy.collectedFloppies;
			case SymbolType.nonocube:
				return NonoBlock.collectedNonos;
			case SymbolType.jinjo:
				return numberOfJinjos();
			case SymbolType.floppySavestate:
				// Save-state info holds two entries per file, floppies then nonos, and
				// saveFileNumber starts at 1, so file 2 reads indices 2 and 3.
				return GameManager.instance.retreiveSaveStateInfo()[(saveFileNumber * 2) - 2];
			case SymbolType.nonoSavestate:
				return GameManager.instance.retreiveSaveStateInfo()[(saveFileNumber * 2) - 1];
			case SymbolType.availableNonos:
				return GameManager.instance.availableNonos;
			case SymbolType.external:
				return externalValue;
		}
		return 0;
	}

	private int getNewValue() {
		return (getValueFromUser() / divValue) % 10;
	}

	public void setToZero() {
		mat.SetTexture(maintexstring, symbols[0]);
		// Disabling stops Update, so the zero stays shown until the component is enabled again.
		enabled = false;
	}
	
	// Update is called once per frame
	private void Update () {
		int oldValue = value;
		value = getNewValue();
		if (oldValue != value) {
			mat.SetTexture(maintexstring, symbols[value]);
			if (UIHider.instance != null) 
				UIHider.instance.inform();
		}
	}
}
