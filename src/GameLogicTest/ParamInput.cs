/*
 * Mirrors a UI input field into a text value and a parsed number. Both are refreshed on each
 * change and on each value set from code.
 */
using UnityEngine;

namespace GameLogicTest
{
    /// <summary>
    /// ロジックテストの値の入力欄。入力された文字と、それを数にした値を持つ
    /// </summary>
    public class ParamInput : MonoBehaviour
    {
        [SerializeField]
        private UIInput m_input;

        /// <summary>入力された文字</summary>
        public string m_ParamStringValue = string.Empty;

        /// <summary>入力された数（数でなければ 0）</summary>
        public int m_ParamValue;

        private void Awake()
        {
            EventDelegate.Add(m_input.onChange, OnChange);
        }

        public void SetInputValue(string _value)
        {
            m_input.value = _value;
            // Calling OnChange here keeps both stored values in step with the value just set.
            OnChange();
        }

        public void SetInputValue(int _value)
        {
            SetInputValue(_value.ToString());
        }

        private void OnChange()
        {
            m_ParamStringValue = m_input.value;
            // TryParse writes 0 when the text is not a whole number, e.g. 12a gives 0.
            int.TryParse(m_ParamStringValue, out m_ParamValue);
        }
    }
}
