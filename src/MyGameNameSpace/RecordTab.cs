/*
 * 一种记录的页签：只读列表和 新增、修改、删除、刷新 按钮，可选一个筛选下拉框或分页。
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MyGameNameSpace
{
    /// <summary>
    /// Non-generic base, so FormMain can call show on the selected tab without knowing its record
    /// type. The paging fields live here because the list delegates read and write them through the
    /// tab.
    /// </summary>
    internal abstract class RecordTab : TabPage
    {
        internal const int pageSize = 20;
        /// <summary>
        /// Pages count from 1. totalCount is set only by the paged list delegates, through ref.
        /// </summary>
        internal int pageIndex = 1;
        internal int totalCount;

        //页签显示时载入列表
        internal abstract void show();
    }

    /// <summary>
    /// new() lets the add button open the dialog on an empty record, whose id of 0 later selects
    /// insert.
    /// </summary>
    internal class RecordTab<T> : RecordTab where T : class, new()
    {
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        private readonly ComboBox filter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Value" };
        private readonly Label lblPage = new Label { AutoSize = true };
        /// <summary>
        /// Returns object because the result is bound directly as the grid's DataSource, and it may
        /// be a list of table objects or of list rows with extra name columns.
        /// </summary>
        private readonly Func<RecordTab<T>, object> list;
        private readonly Func<int, T> get;
        private readonly Func<T, int> insert, update;
        private readonly Func<int, bool> delete;
        /// <summary>
        /// Returns an existing record with the same name, or null.
        /// </summary>
        private readonly Func<T, T> sameName;
        //筛选下拉框所选记录的外键属性，null 时没有筛选
        private readonly string filterOf;
        private readonly bool paged;
        /// <summary>
        /// Set while show rebuilds the filter box. Clearing the items and setting SelectedIndex
        /// raise SelectedIndexChanged, and this flag keeps those events from reloading the list.
        /// </summary>
        private bool filling;

        internal RecordTab(string title, Func<RecordTab<T>, object> list, Func<int, T> get, Func<T, int> insert, Func<T, int> update,
            Func<int, bool> delete, Func<T, T> sameName, string filterOf = null, bool paged = false)
        {
            Text = title;
            this.list = list;
            this.get = get;
            this.insert = insert;
            this.update = update;
            this.delete = delete;
            this.sameName = sameName;
            this.filterOf = filterOf;
            this.paged = paged;

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            if (filterOf != null)
                bar.Controls.Add(filter);
            addButton(bar, "新增", (s, e) => edit(new T()));
            // The grid row may be a list row with extra columns, so the record is fetched again by
            // its id. If get returns null, edit does nothing.
            addButton(bar, "修改", (s, e) => { if (grid.CurrentRow != null) edit(get(EditForm.idOf(grid.CurrentRow.DataBoundItem))); });
            addButton(bar, "删除", (s, e) => remove());
            addButton(bar, "刷新", (s, e) => load());
            if (paged)
            {
                addButton(bar, "上一页", (s, e) => turn(-1));
                addButton(bar, "下一页", (s, e) => turn(1));
                bar.Controls.Add(lblPage);
            }
            filter.SelectedIndexChanged += (s, e) => { if (!filling) load(); };
            Controls.Add(grid);
            Controls.Add(bar);
        }

        private static void addButton(FlowLayoutPanel bar, string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            bar.Controls.Add(button);
        }

        //筛选下拉框所选记录的 id，0 表示全部
        internal int filterId
        {
            // When nothing is selected, SelectedItem is null and the pattern fails, giving 0. The
            // "全部" entry has key 0 as well.
            get { return filter.SelectedItem is KeyValuePair<int, string> choice ? choice.Key : 0; }
        }

        private int pages
        {
            // Ceiling division: 41 rows give (41 + 19) / 20 = 3 pages. 0 rows give 0, which
            // Math.Max lifts to 1, so the label reads 1/1.
            get { return Math.Max(1, (totalCount + pageSize - 1) / pageSize); }
        }

        internal override void show()
        {
            if (filterOf != null)
            {
                // Keeps the current choice across the rebuild. The + 1 below skips the "全部" entry
                // at index 0. If the kept id is gone, FindIndex gives -1 and the box falls back to
                // index 0, which is all.
                int keep = filterId;
                List<KeyValuePair<int, string>> choices = EditForm.choices(filterOf);
                filling = true;
                filter.Items.Clear();
                filter.Items.Add(new KeyValuePair<int, string>(0, "全部"));
                foreach (KeyValuePair<int, string> choice in choices)
                    filter.Items.Add(choice);
                filter.SelectedIndex = choices.FindIndex(c => c.Key == keep) + 1;
                filling = false;
            }
            load();
        }

        private void load()
        {
            // Passes the tab itself so the delegate can read filterId and pageIndex and write
            // totalCount. The label is built after that, so it shows the fresh count.
            grid.DataSource = list(this);
            lblPage.Text = "第 " + pageIndex + "/" + pages + " 页 共 " + totalCount + " 条";
        }

        private void turn(int step)
        {
            // Clamps the page to the range 1 to pages, using the count from the last load. For
            // example, on page 3 of 3 a step of +1 stays on page 3 and reloads it.
            pageIndex = Math.Min(Math.Max(1, pageIndex + step), pages);
            load();
        }

        private void edit(T record)
        {
            if (record == null)
                return;
            // EditForm calls save for every OK click, and only a successful save closes it with
            // OK, which reloads the list.
            using (EditForm form = new EditForm(record, r => save((T)r)))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    load();
            }
        }

        //同名的另一条记录已存在时拒绝写入
        private bool save(T record)
        {
            // A match with the same id is the record being edited, so keeping a record's own name
            // passes: saving platform 5 as "a" while platform 5 is already "a" is allowed.
            T same = sameName == null ? null : sameName(record);
            if (same != null && EditForm.idOf(same) != EditForm.idOf(record))
            {
                MessageBox.Show("名称已存在", Text);
                return false;
            }
            // The results of insert and update are not checked; a save counts as done once the
            // duplicate check passes.
            if (EditForm.idOf(record) == 0)
                insert(record);
            else
                update(record);
            return true;
        }

        private void remove()
        {
            if (grid.CurrentRow == null || MessageBox.Show("确定删除所选记录吗？", Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            // The list is reloaded whether or not a row was deleted.
            if (!delete(EditForm.idOf(grid.CurrentRow.DataBoundItem)))
                MessageBox.Show("没有删除任何记录", Text);
            load();
        }
    }
}
