/*
 * Runs the profile selection screen over four save slots, treating each slot button's array index
 * as the ProfileUser slot number. Start creates empty profiles for unused slots and labels the
 * named ones. Pressing a slot either loads that user and shows play and delete, or opens a naming
 * overlay; its Done button or the Return key saves the typed name to that slot. Deleting goes
 * through a confirmation overlay that clears the slot's label and data. _selectedProfile is the
 * state shared by every handler that runs after a slot press, and updateNumProfiles recounts named
 * slots after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileSelectScene : MonoBehaviour
{
	/// <summary>
	/// Slot buttons: Start wires indices 0 to 3 to ProfileButtonPressed, so the array needs at
	/// least four entries, and every loop here uses the array index as the ProfileUser slot.
	/// </summary>
	public GameObject[] m_profiles;
	public GameObject m_deleteButton;
	public GameObject m_playButton;

	public GameObject m_deleteOverlay;
	public GameObject m_newProfileOverlay;

	public GameObject m_newPlayerSelectButton;
	public GameObject m_newPlayerDoneButton;
	public GameObject m_deleteYesButton;
	public GameObject m_deleteNoButton;
	public GameObject m_dialogText;

	/// <summary>
	/// The slot button currently highlighted; DeleteProfilePressed, CancelButtonPressed and
	/// DoneButtonPressed all read it, so they expect a slot to have been pressed first.
	/// </summary>
	GameObject _selectedProfile;
	int _numProfiles;

	void Start()
	{
		TouchScreenKeyboard.hideInput = true;
		m_deleteOverlay.SetActive( false );
		m_newProfileOverlay.SetActive( false );
		m_deleteButton.SetActive( false );
		m_playButton.SetActive( false );
		_selectedProfile = null;
		_numProfiles = 0;

		m_profiles[0].GetComponent<Button>().onClick.AddListener( delegate { ProfileButtonPressed( 0 ); } );
		m_profiles[1].GetComponent<Button>().onClick.AddListener( delegate { ProfileButtonPressed( 1 ); } );
		m_profiles[2].GetComponent<Button>().onClick.AddListener( delegate { ProfileButtonPressed( 2 ); } );
		m_profiles[3].GetComponent<Button>().onClick.AddListener( delegate { ProfileButtonPressed( 3 ); } );

		m_newPlayerDoneButton.GetComponent<Button>().onClick.AddListener( delegate { DoneButtonPressed(); } );

		m_deleteYesButton.GetComponent<Button>().onClick.AddListener( delegate { DeleteButtonPressed( true ); } );
 		m_deleteNoButton.GetComponent<Button>().onClick.AddListener( delegate { DeleteButtonPressed( false ); } );

		m_deleteButton.GetComponent<Button>().onClick.AddListener( delegate { DeleteProfilePressed(); } );


		// First pass: any slot with no saved profile is loaded and given a profile with an empty
		// name, so the second pass has data to load for every slot.
		for( int i =0; i < m_profiles.Length; i++ )
		{
			if( ProfileUser.ProfileExists(i) == false )
			{
				ProfileUser.LoadUserData(i);
				ProfileUser.CreateProfile(string.Empty, new AchievementManager());
			}
		}		

		for( int i =0; i < m_profiles.Length; i++ )
		{ 
			// GetUserName without an argument is read after loading slot i; a slot whose name is
			// null keeps its existing label text.
			ProfileUser.LoadUserData(i);
			if(ProfileUser.GetUserName()!=null)
			{
				// set text to name
				m_profiles[i].transform.FindChild("Text").GetComponent<Text>().text = ProfileUser.GetUserName();
			}
		}

		updateNumProfiles();
	}

	void Update()
	{
		// Return submits the new name only when the input field holds text, taking the same path
		// as the Done button.
		if(Input.GetKeyDown(KeyCode.Return) )
		{
			if(m_newPlayerSelectButton.GetComponent<InputField>().text.Length>0)
			{
				DoneButtonPressed();
			}
		}
	}

	void DeleteProfilePressed()
	{
		// Puts the selected slot's label text into the confirmation dialog's first template
		// parameter before the overlay is shown.
		m_dialogText.GetComponent<I2.Loc.LocalizeTemplate>().SetParameter(0,_selectedProfile.transform.FindChild("Text").GetComponent<Text>().text);
		m_deleteOverlay.SetActive( true );
	}

	void DeleteButtonPressed( bool yesPressed )
	{
		if( yesPressed )
		{
			if( _selectedProfile != null )
			{
				for( int i = 0; i < m_profiles.Length; i++ )
				{
					// The slot index is found by matching GameObject names, so profile objects
					// need distinct names for the right slot's data to be cleared.
					if( _selectedProfile.name == m_profiles[i].name )
					{
						m_playButton.SetActive( false );
						m_deleteButton.SetActive( false );
						// Resets the slot to unselected (tint, label, selection, and the play and
						// delete buttons) before the stored data for index i is cleared.
						_selectedProfile.GetComponent<Image>().color = _selectedProfile.GetComponent<Button>().colors.normalColor;
						_selectedProfile.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
						_selectedProfile = null;
						ProfileUser.ClearUserData(i);
						break;
					}
				}
			}
			m_deleteOverlay.SetActive( false );
			updateNumProfiles();
		}
		else
		{
			m_deleteOverlay.SetActive( false );
		}
	}

	void ProfileButtonPressed( int user )
	{
		for( int i =0; i < m_profiles.Length; i++ )
		{
			// Every slot is tinted back to normal first, so only the pressed slot shows the
			// pressed colour.
			m_profiles[i].GetComponent<Image>().color = m_profiles[i].GetComponent<Button>().colors.normalColor;
		}

		_selectedProfile = m_profiles[user];
		_selectedProfile.GetComponent<Image>().color = _selectedProfile.GetComponent<Button>().colors.pressedColor;
		// A slot with a name becomes the loaded user and shows play and delete; a null name opens
		// the naming overlay with the input focused and the touch keyboard raised.
		if(ProfileUser.GetUserName(user)!=null)
		{
			m_deleteButton.SetActive( true );
			m_playButton.SetActive( true );
			ProfileUser.LoadUserData(user);
		}
		else
		{
			m_newProfileOverlay.SetActive( true );
			m_newPlayerSelectButton.GetComponent<InputField>().Select();
			TouchScreenKeyboard.Open(string.Empty);
		}
	}

	// To be assigned to cancel button in overlay (and X)
	public void CancelButtonPressed()
	{
		_selectedProfile.GetComponent<Image>().color = _selectedProfile.GetComponent<Button>().colors.normalColor;
		m_newProfileOverlay.SetActive( false );
		m_newPlayerSelectButton.GetComponent<InputField>().text = string.Empty;
		
		m_deleteButton.SetActive( false );
		m_playButton.SetActive( false );
	}

	// To be assigned to done button in overlay
	public void DoneButtonPressed()
	{
		m_newProfileOverlay.SetActive( false );
		// The label takes the typed text even when it is empty; in the empty case the code only
		// resets the tint and hides the buttons, and the stored profile is left unchanged.
		_selectedProfile.transform.FindChild("Text").GetComponent<Text>().text = m_newPlayerSelectButton.GetComponent<InputField>().text;

		if(m_newPlayerSelectButton.GetComponent<InputField>().text!=string.Empty)
		{
			for( int i =0; i < m_profiles.Length; i++ )
			{
				if( _selectedProfile.name == m_profiles[i].name)
				{
					ProfileUser.LoadUserData(i);
					// The name is read back from the label that was just written, and the current
					// user is saved whether or not the name changed.
					if(m_profiles[i].transform.FindChild("Text").GetComponent<Text>().text!=string.Empty)
					{
						ProfileUser.GetCurrentUser ().m_userName = m_profiles[i].transform.FindChild("Text").GetComponent<Text>().text;
						
					}

					ProfileUser.SaveCurrentUser();
					break;
				}
			}
			// Clearing the field means the next naming overlay opens empty, and Return in Update
			// stops resubmitting.
			m_newPlayerSelectButton.GetComponent<InputField>().text = string.Empty;

			m_deleteButton.SetActive( true );
			m_playButton.SetActive( true );
			updateNumProfiles();
		}
		else
		{
			_selectedProfile.GetComponent<Image>().color = _selectedProfile.GetComponent<Button>().colors.normalColor;		
			m_deleteButton.SetActive( false );
			m_playButton.SetActive( false );
		}
	}

	void updateNumProfiles()
	{
		// Recounts from scratch on each call, counting slots whose name lookup is not null; Start,
		// delete and naming each call it after they change slots.
		_numProfiles = 0;
		for( int i = 0; i < m_profiles.Length; i++ )
		{
			if(ProfileUser.GetUserName(i)!=null)
			{
				_numProfiles++;
			}
		}
	}
}
