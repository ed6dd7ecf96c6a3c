/*
 * Drives a Bluetooth LE screen: it starts the framework, scans for peripherals, lists them as
 * buttons, connects to the chosen one, and sends commands or firmware-update requests. Clicks call
 * BLEController, and results come back asynchronously through BLEControllerEventHandler events,
 * subscribed in OnEnable and dropped in OnDisable. The search button stays disabled until
 * initialization succeeds and again while a scan runs. A row's click travels through a static
 * event, so the screen instance, not the row, calls ConnectPeripheralAtIndex with that row's
 * index. The static indicator and scan events let any listener react without holding a reference
 * to this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BLEFramework.Unity;
using System.IO;
using System.Text;
using System;
using System.Linq;

/// <summary>
/// Also serves as the script on each list-button prefab instance. There, buttonIndex and
/// buttonTitle carry that row's data. A row has no buttonPrefab: it neither starts the framework
/// nor handles the events, which the screen's own instance alone does.
/// </summary>
public class AppControllerBehaviour: MonoBehaviour 
{
	
	/// <summary>
	/// Static, so raising it from a row instance reaches the handler that only the screen instance
	/// has subscribed.
	/// </summary>
	public delegate void BleDevicesListButtonConnectEventDelegate(int buttonIndex);
	public static event BleDevicesListButtonConnectEventDelegate BleDevicesListButtonConnectEvent;
	
	public delegate void ShowActivityIndicatorEventDelegate();
	public static event ShowActivityIndicatorEventDelegate ShowActivityIndicatorEvent;

	public delegate void DestroyActivityIndicatorEventDelegate();
	public static event DestroyActivityIndicatorEventDelegate DestroyActivityIndicatorEvent;

	public delegate void DidStartPeripheralScanEventDelegate();
	public static event DidStartPeripheralScanEventDelegate DidStartPeripheralScanEvent;

	public GameObject searchBleDevicesListResult;
	public GameObject searchBleDevicesButton;

	public GameObject infoMessage;
	public GameObject uploadMessage;

	public GameObject buttonsPanel;
	public GameObject buttonPrefab;
	public GameObject buttonTitle;
	public GameObject statusMessage;
	public GameObject progressMessage;

	/// <summary>
	/// Position of this row in the last scan result; set by LoadDataInButton and sent by
	/// ExecuteBleDevicesListButtonAction.
	/// </summary>
	private int buttonIndex;

	public InputField numberFiled;
    /// <summary>
    /// Last path given to FilePathEvent, passed unchanged to the SPI and EEPROM updates; null until
    /// that method has run.
    /// </summary>
    string m_strFilePath;

	/**
	 * Awake is called when the script instance is being loaded.
	 */
	private void Awake()
	{
		// Awake runs before Start, so the search button is off before initialization begins and
		// only the success or scan handlers turn it back on.
		if (buttonPrefab == null) return;
		searchBleDevicesButton.GetComponent<Button>().enabled = false;
	}

	private void Start()
	{
		if (buttonPrefab == null) return;
		InitializeBLEFramework();

		// Scene objects are found by exact name; if one is renamed, Find returns null and the
		// following GetComponent call throws.
		numberFiled = GameObject.Find("InputField").GetComponent<InputField>();

		searchBleDevicesButton.GetComponent<Button>().onClick.AddListener(() => { HandleSearchBLEDevicesEvent(); });

        Button btnPlaySpeech = GameObject.Find("PlaySpeech Button").GetComponent<Button>();
        btnPlaySpeech.onClick.AddListener(() => { playSpeech_OnClick(); });

        Button btnReadData = GameObject.Find("ReadData Button").GetComponent<Button>();
        btnReadData.onClick.AddListener(() => { pressReadData_OnClick(); });

        Button FileBtn = GameObject.Find("File Button").GetComponent<Button>();
        FileBtn.onClick.AddListener(() => { pressFile_OnClick(); });

        Button SpiBtn = GameObject.Find("SPI Button").GetComponent<Button>();
        SpiBtn.onClick.AddListener(() => { pressSPI_OnClick(); });

        Button EEPromBtn = GameObject.Find("EEPROM Button").GetComponent<Button>();
        EEPromBtn.onClick.AddListener(() => { pressEEPROM_OnClick(); });
    }

	/**
	 * Passes configuration parameters to the bluetooth framework and starts the 
	 * initialization of that framework. 
	 */
	private void InitializeBLEFramework()
	{
		infoMessage.GetComponent<Text>().text = "Calling InitBLEFramework";
		BLEController.InitBLEFramework();
	}

	/**
	 * This method registers to the Bluetooth controller event handler events.
	 */
	private void OnEnable()
	{
		if (buttonPrefab == null) return;
		BleDevicesListButtonConnectEvent += HandleBleDevicesListButtonConnectEvent;

		BLEControllerEventHandler.OnBleDidCompletePeripheralScanEvent += HandleOnBleDidCompletePeripheralScanEvent;
		BLEControllerEventHandler.OnBleDidCompletePeripheralScanErrorEvent += HandleOnBleDidCompletePeripheralScanErrorEvent;
		BLEControllerEventHandler.OnBleDidInitializeEvent += HandleOnBleDidInitializeEvent;
		BLEControllerEventHandler.OnBleDidInitializeErrorEvent += HandleOnBleDidInitializeErrorEvent;
		BLEControllerEventHandler.OnBleDidConnectEvent += HandleOnBleDidConnectEvent;
		BLEControllerEventHandler.OnBleDidDisconnectEvent += HandleOnBleDidDisconnectEvent;
		BLEControllerEventHandler.OnBleDidReceiveDataEvent += HandleOnBleDidReceiveDataEvent;
	}

	/**
	 * This method un-registers from the Bluetooth controller event handler events.
	 */
	private void OnDisable()
	{
		// Also runs on row instances, which never subscribed; removing a handler that was not
		// added leaves the event unchanged.
		BleDevicesListButtonConnectEvent -= HandleBleDevicesListButtonConnectEvent;

		BLEControllerEventHandler.OnBleDidCompletePeripheralScanEvent -= HandleOnBleDidCompletePeripheralScanEvent;
		BLEControllerEventHandler.OnBleDidCompletePeripheralScanErrorEvent -= HandleOnBleDidCompletePeripheralScanErrorEvent;
		BLEControllerEventHandler.OnBleDidInitializeEvent -= HandleOnBleDidInitializeEvent;
		BLEControllerEventHandler.OnBleDidInitializeErrorEvent -= HandleOnBleDidInitializeErrorEvent;
		BLEControllerEventHandler.OnBleDidConnectEvent -= HandleOnBleDidConnectEvent;
		BLEControllerEventHandler.OnBleDidDisconnectEvent -= HandleOnBleDidDisconnectEvent;
		BLEControllerEventHandler.OnBleDidReceiveDataEvent -= HandleOnBleDidReceiveDataEvent;
	}


	private void HandleOnBleDidReceiveDataEvent(byte[] data)
	{
		int nLength = data.Length;
		Debug.Log("AppControllerBehavior: HandleOnBleDidReceiveDataEvent: size: " + nLength);
		// For display string
		string displayText = Encoding.Default.GetString(data);
		uploadMessage.GetComponent<Text>().text = displayText;
	}

	private void HandleOnBleDidDisconnectEvent()
	{
		searchBleDevicesButton.GetComponent<Button>().enabled = true;
		infoMessage.SetActive(true);
		infoMessage.GetComponent<Text>().text = "Device did disconnect.";
	}

	private void HandleOnBleDidConnectEvent()
	{
		searchBleDevicesButton.GetComponent<Button>().enabled = true;
		// A successful connection clears the device list.
		RemoveButtons();
		infoMessage.SetActive(true);
		infoMessage.GetComponent<Text>().text = "Device did connect.";
	}

	void FilePathEvent(string data)
	{
        m_strFilePath = data;
        GameObject.Find("File Path").GetComponent<Text>().text = data;
    }


	private void HandleBleDevicesListButtonConnectEvent(int buttonIndex)
	{
		Debug.Log("AppControllerBehavior: HandleBleDevicesListButtonConnectEvent: Calling connect peripheral at index");
		// The index is the row's position in the scan result, which follows the order of the
		// peripherals list.
		bool result = BLEController.ConnectPeripheralAtIndex(buttonIndex);

		if (result)
		{
			Debug.Log("AppControllerBehavior: HandleBleDevicesListButtonConnectEvent: Call is success");
		} 
		else 
		{
			Debug.Log("AppControllerBehavior: HandleBleDevicesListButtonConnectEvent: Call did fail");
		}
	}
	

	private void HandleOnBleDidInitializeErrorEvent(string errorMessage)
	{
		infoMessage.GetComponent<Text>().text = "BleFramework initialization: " + errorMessage;
		// Search stays disabled after a failed initialization, since nothing here retries it.
		searchBleDevicesButton.GetComponent<Button>().enabled = false;
		Debug.Log("AppControllerBehavior: HandleOnBleDidInitializeErrorEvent: Error Message: "+ errorMessage);
	}

	private void HandleOnBleDidInitializeEvent()
	{
		infoMessage.GetComponent<Text>().text = "BleFramework initialization: SUCCESS";
		Debug.Log("AppControllerBehavior: HandleOnBleDidInitializeEvent: The BLE module did initialize correctly");
		searchBleDevicesButton.GetComponent<Button>().enabled = true;
	}


	/// <summary>
	/// The foreach casts each entry to string; the two lists are read in parallel by position in
	/// RefreshButtonsOnScreen.
	/// </summary>
	private void HandleOnBleDidCompletePeripheralScanEvent(System.Collections.Generic.List<object> peripherals, System.Collections.Generic.List<object> uuid_addressPeripherals)
	{
		int peripheralIndex = 0;

		foreach (string currPeripheral in peripherals)
		{
			Debug.Log("AppControllerBehavior: HandleOnBleDidCompletePeripheralScanEvent: Device "+ peripheralIndex +": "+ currPeripheral);
			peripheralIndex++;
		}
		searchBleDevicesButton.GetComponent<Button>().enabled = true;
		RefreshButtonsOnScreen(peripherals, uuid_addressPeripherals);
		// The indicator is hidden only after the new rows exist.
		DestroyActivityIndicator();
	}

	private void HandleOnBleDidCompletePeripheralScanErrorEvent(string errorCode)
	{
		searchBleDevicesButton.GetComponent<Button>().enabled = true;
		DestroyActivityIndicator();
		infoMessage.SetActive(true);
		infoMessage.GetComponent<Text>().text = "No BLE devices found.";

		Debug.Log("AppControllerBehavior: HandleOnBleDidCompletePeripheralScanErrorEvent: Error scanning for BLE peripherals: "+ errorCode);
	}


	/**
	 * This is a handler method for the searchBleDevices button.
	 */
	private void HandleSearchBLEDevicesEvent()
	{
		// Each static event is null when nothing is subscribed, so it is raised only after that
		// check.
		if (DidStartPeripheralScanEvent != null) {
			DidStartPeripheralScanEvent();
		}

		if (ShowActivityIndicatorEvent != null) {
			ShowActivityIndicatorEvent();
		}

		// Disabled so a second scan cannot start until the completion or error handler re-enables
		// the button.
		searchBleDevicesButton.GetComponent<Button>().enabled = false;
		 
		BLEController.ScanForPeripherals();
	}

	private void RefreshButtonsOnScreen(System.Collections.Generic.List<object> peripherals, System.Collections.Generic.List<object> uuid_addressPeripheralsList)
	{
		// Old rows are queued for destruction first; Unity removes them at the end of the frame.
		RemoveButtons();
		infoMessage.SetActive(false);
		int peripheralIndex = 0;
		int count = 0;
		foreach (string currPeripheral in peripherals)
		{
			GameObject newButton = Instantiate(buttonPrefab, new Vector3(0,0,0), Quaternion.identity);
			// The row name joins the peripheral name and the entry at the same position in the
			// second list, e.g. "Tag" and "X1" give "Tag&X1"; count and peripheralIndex always
			// hold the same value.
			newButton.name = currPeripheral + "&" + uuid_addressPeripheralsList[count];

			count++;
			
			AppControllerBehaviour script = newButton.GetComponent<AppControllerBehaviour>();
			// The call runs on the copy's own script, so it sets that row's buttonTitle and
			// buttonIndex, not the screen's.
			script.LoadDataInButton(newButton.name, peripheralIndex);
			
			newButton.transform.SetParent(buttonsPanel.gameObject.transform, false);
			
			peripheralIndex++;
		}
		if (peripheralIndex == 0)
		{
			infoMessage.SetActive(true);
			infoMessage.GetComponent<Text>().text = "No BLE devices found.";
		}
		// Panel height is 150 per row to match the row spacing: three devices give 450.
		buttonsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, peripheralIndex * 150);
	}
	
	private void RemoveButtons()
	{
		foreach (Transform child in buttonsPanel.transform) 
		{
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Called on a row instance, it forwards that row's buttonIndex through the static event to the
	/// screen instance.
	/// </summary>
	public void ExecuteBleDevicesListButtonAction()
	{
		if (BleDevicesListButtonConnectEvent != null) {
			BleDevicesListButtonConnectEvent(buttonIndex);
		}
	}

	public void LoadDataInButton(string deviceID, int row)
	{
		// Rows go 150 apart downward from -100: row 0 at y = -100, row 2 at y = -400.
		transform.GetComponent<RectTransform>().localPosition = new Vector3(0, -row * 150 -100, 0);
		buttonTitle.GetComponent<Text>().text = deviceID;
		buttonIndex = row;
	}

	private void DestroyActivityIndicator()
	{
		if (DestroyActivityIndicatorEvent != null) {
			DestroyActivityIndicatorEvent();
		}
	}
	void playSpeech_OnClick()
	{
		byte[] values = { 0x01, 0x00 };
		int nIndex = 0;

		try
		{
			// The typed number is 1-based and sent 0-based: entering 3 sends {0x01, 0x02}. Text
			// that is not a number throws and is ignored, leaving 0.
			nIndex = Convert.ToInt32(numberFiled.text) - 1;
		}
		catch
		{
		}

		// The byte cast keeps only the low 8 bits: entering 0 gives -1, sent as 0xFF, and 257
		// gives 256, sent as 0x00.
		values[1] = (byte)(nIndex);

		BLEController.SendData(values);
	}

    void pressReadData_OnClick()
    {
        // A single-byte command is sent, with no further payload.
        byte[] values = { 0x81 };
        BLEController.SendData(values);
    }

    void pressFile_OnClick()
    {
        BLEController.ChooseFirmwareCodeBinFile();
    }

    void pressSPI_OnClick()
    {
        // Uses whatever path was last stored in m_strFilePath, null if no path has been set.
        BLEController.StartSPIUpdate(m_strFilePath);
    }

    void pressEEPROM_OnClick()
    {
        BLEController.StartEEPROMUpdate(m_strFilePath);
    }

    /// <summary>
    /// Status and progress text are replaced whole with the string received.
    /// </summary>
    void updateStatus(string data)
    {
        statusMessage.GetComponent<Text>().text = data;
    }

    void updateProgress(string data)
    {
        progressMessage.GetComponent<Text>().text = data;
    }

    void SendBigData()
	{
		// Any running sender is stopped first, so only one WaitFunction loop sends at a time.
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		coroutine = WaitFunction(0.01f);
		StartCoroutine(coroutine);
	}

	IEnumerator coroutine;
	/// <summary>
	/// Each pass waits waitTime seconds and then sends {0x01, 0x01}; with 0.01 s that is six sends
	/// over about 0.06 s.
	/// </summary>
	IEnumerator WaitFunction(float waitTime)
	{
		int index = 0;
		while (true)
		{
			yield return new WaitForSeconds(waitTime);
			byte[] values = { 0x01, 0x01 };
			BLEController.SendData(values);
			index++;
			// The check follows the increment, so the loop ends on the sixth send, when index
			// reaches 6.
			if (index > 5)
			{
				StopCoroutine(coroutine);
				coroutine = null;
				break;
			}
		}
	}

	/// <summary>
	/// Fills 8000 bytes with a repeating 0 to 255 ramp: buffer[256] is 0 and buffer[300] is 44.
	/// </summary>
	void TestSendBufferData()
	{
		byte[] buffer = new byte[8000];
		for (int i = 0; i < 8000; i++)
		{
			buffer[i] = (byte)(i % 256);
		}
	}

}
