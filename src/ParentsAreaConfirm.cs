/*
 * Acts as a parental gate. It shows three random digits spelled as words in the region's language
 * and expects them tapped in order through NumberButtonClick. The first wrong tap shows
 * "Incorrect", blocks input, and draws new digits after one second. When all three match, it emits
 * passwordSuccessSignal.
 */
using UnityEngine;
using UnityEngine.UI;

using CoR=com.bravavel.ActionChain;
using com.bravavel.util;

public class ParentsAreaConfirm : MonoBehaviour 
{
	/// <summary>
	/// Each array is indexed by digit 0–9, matching the range drawn in UpdateExpectedValues.
	/// </summary>
	public static string[] intValuesToTextEN = {"Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine"};
	public static string[] intValuesToTextFR = {"Zéro", "Un", "Deux", "Trois", "Quatre", "Cinq", "Six", "Sept", "Huit", "Neuf"};
	public static string[] intValuesToTextNL = {"Nul", "Eén", "Twee", "Drie", "Vier", "Vijf", "Zes", "Zeven", "Acht", "Negen"};


	public Text m_inputText;
	public Text m_expectedValuesText;

	protected int[] _expectedValues;
	protected bool _acceptInput;
	protected int _numCorrectDigits;
	protected Signal _passwordSuccessSignal = new Signal();
	
	//	PROPERTIES

	public Signal passwordSuccessSignal
	{
		get { return _passwordSuccessSignal; }
	}
	
	//	WORKFLOW
	
	public ParentsAreaConfirm()
	{
		// The length of 3 must agree with the generation loop and with the three-term text built
		// for each language.
		_expectedValues = new int[3];
	}
	
	void OnEnable() 
	{
		// The first set of digits appears 0.05 s after each enable.
		Invoke("UpdateExpectedValues", 0.05f);
	}

	public void NumberButtonClick( int value ) 
	{
		if( _acceptInput == false ) return;
		
		// _numCorrectDigits points at the next digit to match. With digits 4, 0, 7, taps of 4, 0
		// and 7 build "4, ", then "4, 0, ", then "4, 0, 7", and the third tap completes the
		// password.
		if( value == _expectedValues[_numCorrectDigits] ) 
		{
			m_inputText.text += _expectedValues[ _numCorrectDigits ];
			++_numCorrectDigits;

			if( _numCorrectDigits < _expectedValues.Length )
			{
				m_inputText.text += ", ";
			}
			else
			{
				// Input is closed before signalling, so further taps are ignored until new digits
				// are drawn.
				_acceptInput = false;
				PasswordComplete();
			}

		}
		else
		{
			_acceptInput = false;
			m_expectedValuesText.text = "Incorrect";
			Invoke( "UpdateExpectedValues", 1f );
		}
	}
	
	protected void UpdateExpectedValues()
	{
		m_inputText.text = string.Empty;
		string prefix = GlobalSettings.regionPrefix.ToUpper();

		// get three (3) random numbers
		for( int i = 0; i < 3; ++i ) {
			// The integer Random.Range excludes its upper bound, so each digit is 0 to 9.
			_expectedValues[i] = Random.Range( 0, 10 );
		}

		// The prefix is uppercased and searched with Contains, and FR is tested first. A prefix
		// containing neither FR nor NL falls back to English.
		if(prefix.Contains("FR"))
		{
			m_expectedValuesText.text = intValuesToTextFR[_expectedValues[0]] + ", " + intValuesToTextFR[_expectedValues[1]] + ", " + intValuesToTextFR[_expectedValues[2]]; 
		}
		else if(prefix.Contains ("NL"))
		{
			m_expectedValuesText.text = intValuesToTextNL[_expectedValues[0]] + ", " + intValuesToTextNL[_expectedValues[1]] + ", " + intValuesToTextNL[_expectedValues[2]]; 
		}
		else
		{
			m_expectedValuesText.text = intValuesToTextEN[_expectedValues[0]] + ", " + intValuesToTextEN[_expectedValues[1]] + ", " + intValuesToTextEN[_expectedValues[2]];
		}
		
		_acceptInput = true;
		_numCorrectDigits = 0;
	}
	
	protected void PasswordComplete()
	{
		_passwordSuccessSignal.emit();
	}
}
