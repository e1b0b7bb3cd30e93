/*
 * Builds a yes/no dialog from a question, two button labels and an optional icon, which the
 * setters fill and Start turns into views once. The right button raises the shared confirmation
 * event that OnConfirm listeners join, and the left button closes the dialog. Every setter returns
 * the modal so calls can be chained.
 */
using UnityEngine;
using UnityEngine.Events;

public class ConfirmationModal : ModalView, IIcon<ConfirmationModal>
{
    string leftText, rightText, question;
    string icon = string.Empty;
    public UnityEvent confirmation = new UnityEvent();

    // Use this for initialization
    void Start()
    {
        // Defaults fill only values still null, so setters must run before Start; setting a value
        // later changes the getters but not the shown text.
        if(question == null)
            question = _.ACCEPT;

        if(leftText == null)
            leftText = _.NO;

        if(rightText == null)
            rightText = _.YES;

        AddView<VerticalLayoutView>();
        
        // icon starts empty, so the default is centred plain text on a fully transparent Image;
        // SetIcon must get a non-null string, since icon.Length is read here.
        if(icon.Length == 0) {
            AddView<DynamicTextView>()
                .SetAlign(TextAnchor.MiddleCenter).SetText(question).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        } else {
            AddView<DynamicIconTextView>()
                .SetIcon(icon).SetAlign(TextAnchor.MiddleLeft).SetText(question);
        }

        // Only the left button calls Close; the right one just invokes confirmation, so closing on
        // confirm is left to its listeners.
        AddView<SplitButtonView>()
            .SetLeftText(leftText).SetRightText(rightText).OnClickLeftButton(() => {
                                                                             Close();
                                                                             }).OnClickRightButton(confirmation.Invoke);
    }

    public ConfirmationModal OnConfirm(UnityAction value)
    {
        // Listeners accumulate, and each one runs on every confirm press.
        confirmation.AddListener(value);
        return this;
    }

    public string GetText()
    {
        return question;
    }

    public string GetLeftText()
    {
        return leftText;
    }

    public string GetRightText()
    {
        return rightText;
    }

    public ConfirmationModal SetText(string value)
    {
        question = value;
        return this;
    }

    public ConfirmationModal SetLeftText(string value)
    {
        leftText = value;
        return this;
    }
    
    public ConfirmationModal SetRightText(string value)
    {
        rightText = value;
        return this;
    }
    
    public ConfirmationModal SetIcon(string value)
    {
        icon = value;
        return this;
    }

    public string GetIcon()
    {
        return icon;
    }
}
