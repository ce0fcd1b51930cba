/*
 * A repeat-on-hold number stepper. Pressing "Fire1" while the minus or plus button is the selected
 * EventSystem object starts a coroutine. Every 0.1 s it moves _changeValue by _changeUnit, clamps
 * it to [_minimumValue, _maximumValue] and refreshes the text and buttons. LateUpdate stops every
 * coroutine when "Fire1" is released. Minus and Plus start the same coroutines, which loop only
 * while _isButtonTouchState is true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlusMinusManager : MonoBehaviour {
    public Button buttonMinus;
    public Button buttonPlus;
    public Text textValue;
    [SerializeField]
    private int _changeValue;
    [Tooltip("Set minimum value")]
    [SerializeField]
    private int _minimumValue; // default : 0
    [Tooltip("Set Maximum value")]
    [SerializeField]
    private int _maximumValue = 10;
    [Tooltip("Set Change unit")]
    [SerializeField]
    private int _changeUnit = 1;
    /// <summary>
    /// True from press to release; it blocks a second start and keeps the step loops running.
    /// </summary>
    private bool _isButtonTouchState;
    public int MinimumValue
    {
        get { return _minimumValue; }
        set { _minimumValue = value; }
    }
    public int MaximumValue
    {
        get { return _maximumValue; }
        set { _maximumValue = value; }
    }

    public int ChangeUnit {
        get { return _changeUnit; }
        set { _changeUnit = value; }
    }

    void Update() {
        if (Input.GetButtonDown("Fire1")) {
            if (!_isButtonTouchState) {
                _isButtonTouchState = true;
                Debug.Log("Begin");
                // The object selected at the moment of the press decides the direction.
                if (buttonMinus.gameObject == EventSystem.current.currentSelectedGameObject) {
                    StartCoroutine(OnMinus());
                }
                else if (buttonPlus.gameObject == EventSystem.current.currentSelectedGameObject) {
                    StartCoroutine(OnPlus());
                }
            }
        }
    }
    void LateUpdate() {
        if (Input.GetButtonUp("Fire1")) {
            if (_isButtonTouchState) {
                Debug.Log("END");
                _isButtonTouchState = false;
                StopAllCoroutines();
            }
        }
    }

    public void setChangeValue(int _value) {
        _changeValue = _value;
    }

    public int getChangeValue(int _value) {
        return _changeValue;
    }

    public void Minus()
    {
        StartCoroutine(OnMinus());
    }
    public void Plus() {
        StartCoroutine(OnPlus());
    }
    IEnumerator OnMinus() {
        Debug.Log("Minus");
        while (_isButtonTouchState) {
            // The first step comes only after 0.1 s, so a release before that changes nothing.
            yield return new WaitForSeconds(0.1f);
            // At a bound, no step is taken and the UI is not refreshed.
            if (_changeValue > _minimumValue) {
                _changeValue -= _changeUnit;
                // Example: value 3, unit 5, minimum 0 gives -2, which is clamped to 0; updateUI
                // then greys out minus.
                if (_changeValue < _minimumValue) {
                    _changeValue = _minimumValue;
                }
                updateUI();
            }
        }
    }
    IEnumerator OnPlus() {
        Debug.Log("Plus");
        while (_isButtonTouchState) {
            yield return new WaitForSeconds(0.1f);
            if (_changeValue < _maximumValue) {
                _changeValue += _changeUnit;
                if (_changeValue > _maximumValue) {
                    _changeValue = _maximumValue;
                }
                updateUI();
            }
        }
    }
    void updateUI() {
        textValue.text = _changeValue.ToString();
        // The button is disabled only on exact equality with a bound.
        if (_changeValue == _minimumValue) {
            buttonMinus.interactable = false;
            buttonMinus.image.color = Color.gray;
        }
        else {
            buttonMinus.interactable = true;
            buttonMinus.image.color = Color.white;
        }
        if (_changeValue == _maximumValue) {
            buttonPlus.interactable = false;
            buttonPlus.image.color = Color.gray;
        }
        else {
            buttonPlus.interactable = true;
            buttonPlus.image.color = Color.white;
        }
    }
}
