/*
 * 各种记录共用的编辑对话框：按记录类自己的属性生成输入项，不显示 id 和 platName。
 * 指向其他记录 id 的属性用下拉框按名称选择，其他属性的文本转换成属性的类型。
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using selleren.service;
using zalvora.service;

namespace MyGameNameSpace
{
    /// <summary>
    /// Edits the given object in place. The constructor builds one labelled input per public
    /// property, and accept writes each converted value back onto that same object before calling
    /// save. The object therefore already holds the new values when save runs, even if save returns
    /// false.
    /// </summary>
    internal class EditForm : Form
    {
        private readonly object record;
        private readonly Func<object, bool> save;
        /// <summary>
        /// Maps each edited property to its input so that accept can read the inputs back in the
        /// order they were added.
        /// </summary>
        private readonly Dictionary<PropertyInfo, Control> fields = new Dictionary<PropertyInfo, Control>();

        internal EditForm(object record, Func<object, bool> save)
        {
            this.record = record;
            this.save = save;
            Text = "编辑";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            int y = 12;
            foreach (PropertyInfo property in record.GetType().GetProperties())
            {
                // The id is never offered for editing, so it keeps its loaded value;
                // RecordTab.save relies on an id of 0 to choose insert over update.
                if (property.Name == "id" || property.Name == "platName")
                    continue;
                List<KeyValuePair<int, string>> options = choices(property.Name);
                // Starts as a text box; Convert.ToString turns a null value into an empty string.
                Control input = new TextBox { Text = Convert.ToString(property.GetValue(record)) };
                if (options != null)
                {
                    ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value" };
                    box.Items.AddRange(options.Cast<object>().ToArray());
                    // The cast needs an int property, which every name mapped in choices is.
                    // FindIndex gives -1 when the stored id is not among the options, such as 0 on
                    // a new record, and a SelectedIndex of -1 leaves the box empty.
                    box.SelectedIndex = options.FindIndex(o => o.Key == (int)property.GetValue(record));
                    input = box;
                }
                input.SetBounds(130, y, 220, 24);
                Controls.Add(new Label { Text = property.Name, Left = 12, Top = y + 4, AutoSize = true });
                Controls.Add(input);
                fields[property] = input;
                y += 32;
            }
            Button ok = new Button { Text = "确定", Left = 130, Top = y };
            Button cancel = new Button { Text = "取消", Left = 230, Top = y, DialogResult = DialogResult.Cancel };
            ok.Click += accept;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // y has grown by 32 for each input row, so the dialog height fits every row plus the
            // buttons.
            ClientSize = new Size(370, y + 40);
        }

        //转换每一项，有一项不能转换时提示并留在对话框中
        private void accept(object sender, EventArgs e)
        {
            foreach (KeyValuePair<PropertyInfo, Control> field in fields)
            {
                object value;
                try
                {
                    // An empty combo box has a null SelectedItem, and unboxing it throws; that
                    // lands in the catch below. Convert.ChangeType throws on text such as "abc"
                    // for a decimal or "" for an int, while a string property takes any text
                    // unchanged. Properties handled before the failing one have already been set
                    // on the record.
                    value = field.Value is ComboBox box ? ((KeyValuePair<int, string>)box.SelectedItem).Key
                        : Convert.ChangeType(field.Value.Text, field.Key.PropertyType);
                }
                catch (Exception)
                {
                    MessageBox.Show(field.Key.Name + " 的值无效", Text);
                    return;
                }
                field.Key.SetValue(record, value);
            }
            // Setting DialogResult closes the modal dialog. When save refuses, the dialog stays
            // open with the user's input kept.
            if (save(record))
                DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Reads the public "id" property by reflection, so it works on table objects and on the
        /// list rows bound to a grid; a type without one throws.
        /// </summary>
        internal static int idOf(object record)
        {
            return (int)record.GetType().GetProperty("id").GetValue(record);
        }

        //指向其他记录 id 的属性可选的（id, 名称），其他属性返回 null
        internal static List<KeyValuePair<int, string>> choices(string property)
        {
            IEnumerable<object> records;
            switch (property)
            {
                case "TryPlatformId":
                case "platId":
                    records = TryPlatformService.getAll();
                    break;
                case "AccountId":
                case "accountId":
                    records = AccountService.getAll();
                    break;
                case "BuyAccountId":
                    records = BuyAccountService.getAll();
                    break;
                default:
                    return null;
            }
            // Every record returned by the service needs public id and name properties. The name
            // read here is the text shown by the combo box through DisplayMember "Value".
            return records.Select(r => new KeyValuePair<int, string>(idOf(r), (string)r.GetType().GetProperty("name").GetValue(r))).ToList();
        }
    }
}
