/*
 * Configures Unity UI GameObjects that already exist from model records describing buttons, input
 * fields and text labels. Each public Manage method puts the object under the given parent, names
 * it after the record's id, sizes it and copies settings onto components the object must already
 * carry. Every colour goes through ColorFromHex. Buttons are built non-interactable and then the
 * private ManageButton applies their status, while UpdateButton reapplies a status with new label
 * text later. Statuses, input settings and alignment arrive as case-sensitive strings, and unknown
 * values fall back to a default.
 */
using FendeVio.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio.UI
{
    public static class Helper
    {
        static Dictionary<string, int> avg = new Dictionary<string, int>();

        /// <summary>
        /// Drops the first character, normally a leading '#', and reads the next six as two-digit
        /// hex pairs for red, green and blue, so "#FF8000" gives 255, 128, 0. Anything after the
        /// sixth digit is ignored. A shorter string makes Substring throw, and non-hex digits make
        /// byte.Parse throw. The default alpha of 255 is fully opaque, and the Color32 is converted
        /// implicitly to Color.
        /// </summary>
        public static Color ColorFromHex(string hex, byte alpha = 255)
        {
            hex = hex.Substring(1);
            var r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            var g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            var b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, alpha);
        }

        /// <summary>
        /// The object must already have a RectTransform, Image and Button. It also needs a Gradient
        /// when the record sets a gradient, and a child Text, plus an Outline when the text has
        /// one. GetComponent yields null for any missing component and the following property
        /// access throws.
        /// </summary>
        public static void ManageButton(GameObject go, GameObject parent, FendeVio.Model.Button source)
        {
            go.name = source.id;
            go.transform.SetParent(parent.transform, false);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(source.w, source.h);
            go.GetComponent<UnityEngine.UI.Image>().color = ColorFromHex(source.color);
            var b = go.GetComponent<UnityEngine.UI.Button>();
            var cb = b.colors;
            cb.disabledColor = ColorFromHex(source.colorDisabled);
            b.colors = cb;
            // The button starts non-interactable, and only the status switch called at the end may
            // enable it.
            b.interactable = false;

            if (!string.IsNullOrEmpty(source.gradient))
            {
                var gradient = go.GetComponent<FendeVio.UI.Gradient>();
                gradient.enabled = true;
                // The gradient runs from the base button colour at the top to the gradient colour
                // at the bottom.
                gradient.topColor = ColorFromHex(source.color);
                gradient.bottomColor = ColorFromHex(source.gradient);
            }

            if (source.text != null)
            {
                var text = go.GetComponentInChildren<UnityEngine.UI.Text>();
                // Only the exact status "Disabled" picks descDisabled, and only when it is
                // non-empty. Other unknown statuses are also treated as disabled below but still
                // show desc.
                text.text = source.status == "Disabled" && !string.IsNullOrEmpty(source.text.descDisabled) ? source.text.descDisabled : source.text.desc;
                text.fontSize = source.text.size;
                text.color = ColorFromHex(source.text.color);
                text.GetComponent<RectTransform>().sizeDelta = new Vector2(source.text.w, source.text.h);
                text.alignByGeometry = source.text.alignByGeometry;

                if (!string.IsNullOrEmpty(source.text.outline))
                {
                    // The first Outline on the object or any of its children is used.
                    var outline = go.GetComponentInChildren<UnityEngine.UI.Outline>();
                    outline.enabled = true;
                    outline.effectColor = ColorFromHex(source.text.outline);
                    outline.effectDistance = new Vector2(source.text.outlineX, source.text.outlineX);
                }
            }

            // Status is applied last, after appearance, so it alone decides visibility and
            // clickability.
            ManageButton(go, source.status);
        }

        /// <summary>
        /// "Normal" makes the object active and clickable, while "Completed" hides it without
        /// touching the button. "Disabled" and any other value, null included, leave it visible but
        /// not clickable.
        /// </summary>
        static void ManageButton(GameObject go, string status)
        {
            switch (status)
            {
                case "Normal":
                    go.SetActive(true);
                    go.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    break;
                case "Disabled":
                default:
                    go.SetActive(true);
                    go.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    break;
                case "Completed":
                    go.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Uses the same status mapping but also rewrites the first Text found on the object or its
        /// children. For any status other than "Normal" a non-empty progressText replaces desc:
        /// status "Disabled" with desc "Buy" and progressText "3/5" shows "3/5". "Completed" only
        /// hides the object and leaves its text unchanged.
        /// </summary>
        public static void UpdateButton(GameObject go, string status, string desc, string progressText)
        {
            switch (status)
            {
                case "Normal":
                    go.SetActive(true);
                    go.GetComponentInChildren<UnityEngine.UI.Text>().text = desc;
                    go.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    break;
                case "Disabled":
                default:
                    go.SetActive(true);
                    go.GetComponentInChildren<UnityEngine.UI.Text>().text = string.IsNullOrEmpty(progressText) ? desc : progressText;
                    go.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    break;
                case "Completed":
                    go.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Each string setting is matched exactly. Null or unrecognised values fall to None,
        /// Standard, Standard and SingleLine respectively.
        /// </summary>
        public static void ManageInputField(GameObject go, GameObject parent, FendeVio.Model.InputField source)
        {
            go.name = source.id;
            go.transform.SetParent(parent.transform, false);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(source.w, source.h);
            var inputField = go.GetComponent<UnityEngine.UI.InputField>();
            // In Unity a limit of 0 means unlimited input.
            inputField.characterLimit = source.characterLimit;
            switch (source.characterValidation)
            {
                case "None":
                default:
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.None;
                    break;
                case "Integer":
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Integer;
                    break;
                case "Decimal":
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Decimal;
                    break;
                case "Alphanumeric":
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Alphanumeric;
                    break;
                case "Name":
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.Name;
                    break;
                case "EmailAddress":
                    inputField.characterValidation = UnityEngine.UI.InputField.CharacterValidation.EmailAddress;
                    break;
            }
            // In Unity, assigning any content type except Custom also sets the field's validation,
            // input type and line type itself. Setting input or line type afterwards can switch
            // the content type to Custom, so the order of these switches decides which values
            // remain.
            switch (source.contentType)
            {
                case "Standard":
                default:
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Standard;
                    break;
                case "Autocorrected":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Autocorrected;
                    break;
                case "IntegerNumber":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.IntegerNumber;
                    break;
                case "DecimalNumber":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.DecimalNumber;
                    break;
                case "Alphanumeric":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Alphanumeric;
                    break;
                case "Name":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Name;
                    break;
                case "EmailAddress":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.EmailAddress;
                    break;
                case "Password":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Password;
                    break;
                case "Pin":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Pin;
                    break;
                case "Custom":
                    inputField.contentType = UnityEngine.UI.InputField.ContentType.Custom;
                    break;
            }
            switch (source.inputType)
            {
                case "Standard":
                default:
                    inputField.inputType = UnityEngine.UI.InputField.InputType.Standard;
                    break;
                case "AutoCorrect":
                    inputField.inputType = UnityEngine.UI.InputField.InputType.AutoCorrect;
                    break;
                case "Password":
                    inputField.inputType = UnityEngine.UI.InputField.InputType.Password;
                    break;
            }
            switch (source.lineType)
            {
                case "SingleLine":
                default:
                    inputField.lineType = UnityEngine.UI.InputField.LineType.SingleLine;
                    break;
                case "MultiLineSubmit":
                    inputField.lineType = UnityEngine.UI.InputField.LineType.MultiLineSubmit;
                    break;
                case "MultiLineNewline":
                    inputField.lineType = UnityEngine.UI.InputField.LineType.MultiLineNewline;
                    break;
            }
            // A placeholder record sets size and wording. Its colour is derived only when a text
            // record exists: the text colour at alpha 128 of 255, about half transparent.
            // Otherwise the placeholder keeps its existing colour.
            if (source.placeholder != null)
            {
                var placeholder = inputField.placeholder.GetComponent<UnityEngine.UI.Text>();
                placeholder.fontSize = source.placeholder.size;
                if (source.text != null)
                {
                    placeholder.color = ColorFromHex(source.text.color, 128);
                }
                placeholder.text = source.placeholder.desc;
            }
            if (source.text != null)
            {
                // textComponent is the Text that displays what the user types.
                var text = inputField.textComponent;
                text.fontSize = source.text.size;
                text.color = ColorFromHex(source.text.color);
                text.alignByGeometry = source.text.alignByGeometry;
            }
        }

        /// <summary>
        /// Anchors and pivot are both set to the parent's top-left corner, so x and y offset the
        /// label's top-left from that corner. Unity's y grows upward, so x 10, y -20 places the
        /// label 10 units right of and 20 below the corner.
        /// </summary>
        public static void ManageText(GameObject go, GameObject parent, FendeVio.Model.Text source)
        {
            go.name = source.id;
            go.transform.SetParent(parent.transform, false);
            var rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0f, 1f);
            rectTransform.anchorMax = new Vector2(0f, 1f);
            rectTransform.pivot = new Vector2(0f, 1f);
            rectTransform.anchoredPosition = new Vector2(source.x, source.y);
            rectTransform.sizeDelta = new Vector2(source.w, source.h);
            var text = go.GetComponent<UnityEngine.UI.Text>();
            if (!string.IsNullOrEmpty(source.font))
            {
                // The font name is given without an extension: a name N loads the built-in
                // resource "N.ttf". An empty name keeps the current font.
                text.font = Resources.GetBuiltinResource<Font>(source.font + ".ttf");
            }
            if (!string.IsNullOrEmpty(source.outline))
            {
                var outline = go.GetComponent<UnityEngine.UI.Outline>();
                outline.enabled = true;
                outline.effectColor = ColorFromHex(source.outline);
                outline.effectDistance = new Vector2(source.outlineX, source.outlineX);
            }
            // An empty desc keeps whatever text the object already shows.
            if (!string.IsNullOrEmpty(source.desc))
            {
                text.text = source.desc;
            }
            text.fontSize = source.size;
            text.color = ColorFromHex(source.color);
            // Only "MiddleLeft" is recognised specially, and every other value, null included,
            // centres the text.
            switch (source.alignment)
            {
                case "MiddleLeft":
                    text.alignment = TextAnchor.MiddleLeft;
                    break;
                case "MiddleCenter":
                default:
                    text.alignment = TextAnchor.MiddleCenter;
                    break;
            }
            // Unlike the other settings, size, colour and alignByGeometry are assigned
            // unconditionally, so the record must supply a valid colour string.
            text.alignByGeometry = source.alignByGeometry;
        }
    }
}
