/*
 * 主窗口：上方是授权登录，下方每种记录一个页签。登录成功之前页签不可用；
 * 登录后定时检查会话，失败时再次锁定页签。
 */
using System;
using System.Windows.Forms;
using Entitys;
using MyHelper.service;
using MyHelper.validate.model;
using selleren.service;
using zalvora.service;

namespace MyGameNameSpace
{
    /// <summary>
    /// The record tabs are built once here, each given delegates to its service. The login and the
    /// timer switch them between enabled and locked.
    /// </summary>
    public class FormMain : Form
    {
        private readonly TextBox txtUserName = new TextBox();
        private readonly TextBox txtPassword = new TextBox { PasswordChar = '*' };
        internal readonly Button btnLogin = new Button { Text = "登录", AutoSize = true };
        internal readonly Label lblState = new Label { AutoSize = true };
        internal readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill, Enabled = false };
        //每 5 分钟检查一次会话
        private readonly Timer timer = new Timer { Interval = 5 * 60 * 1000 };

        public FormMain()
        {
            Text = "账号管理";
            Width = 900;
            Height = 600;
            FlowLayoutPanel strip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            strip.Controls.AddRange(new Control[] { new Label { Text = "用户名", AutoSize = true }, txtUserName, new Label { Text = "密码", AutoSize = true }, txtPassword, btnLogin, lblState });
            // Docking is laid out starting from the control added last, so the strip claims the
            // top edge before the tabs fill the rest of the window.
            Controls.Add(tabs);
            Controls.Add(strip);

            // The arguments are, in order: list, get by id, insert, update, delete, and a
            // same-name lookup. Services whose DelById returns a row count are wrapped with > 0 to
            // give the bool that delete needs.
            tabs.TabPages.Add(new RecordTab<TryPlatform>("试用平台", t => TryPlatformService.getAll(), TryPlatformService.getTryPlatform,
                TryPlatformService.insert, TryPlatformService.update, id => TryPlatformService.DelById(id) > 0, r => TryPlatformService.getTryPlatform(r.name)));
            tabs.TabPages.Add(new RecordTab<WebShop>("网店", t => WebShopService.getAll(), WebShopService.getWebShop,
                WebShopService.insert, WebShopService.update, id => WebShopService.DelById(id) > 0, r => WebShopService.getWebShop(r.name)));
            // A filterId of 0 means "all", so the unfiltered call is used. The last argument names
            // the property whose choices fill this tab's filter box.
            tabs.TabPages.Add(new RecordTab<Account>("账号", t => t.filterId == 0 ? AccountService.getAll() : AccountService.getAll(t.filterId), AccountService.get,
                AccountService.insert, AccountService.update, id => AccountService.DelById(id) > 0, r => AccountService.get(r.name, r.TryPlatformId), "TryPlatformId"));
            // The (object) cast gives both branches of the conditional a common type. A null
            // same-name lookup means buy accounts are saved without any duplicate-name check.
            tabs.TabPages.Add(new RecordTab<BuyAccount>("买号", t => t.filterId == 0 ? (object)BuyAccountService.getAll() : BuyAccountService.getAll(t.filterId), BuyAccountService.get,
                BuyAccountService.insert, BuyAccountService.update, BuyAccountService.DelById, null, "AccountId"));
            // The paged service writes the row count into the tab's totalCount through ref, and
            // load then uses it for the page label.
            tabs.TabPages.Add(new RecordTab<OrderTask>("订单任务", t => OrderService.getAll(t.pageIndex, RecordTab.pageSize, ref t.totalCount), OrderService.get,
                OrderService.insert, OrderService.update, OrderService.DelById, null, null, true));
            tabs.TabPages.Add(new RecordTab<DrawMoney>("提现", t => DrawMoneyService.getAll(t.pageIndex, RecordTab.pageSize, ref t.totalCount), DrawMoneyService.get,
                DrawMoneyService.insert, DrawMoneyService.update, DrawMoneyService.DelById, null, null, true));

            btnLogin.Click += login;
            timer.Tick += check;
            // Switching tabs reloads the newly selected tab.
            tabs.SelectedIndexChanged += (s, e) => show();
        }

        //显示当前页签并载入它的列表
        private void show()
        {
            // While the tabs are locked, switching tabs loads nothing.
            if (tabs.Enabled)
                ((RecordTab)tabs.SelectedTab).show();
        }

        //验证用户名和密码
        private void login(object sender, EventArgs e)
        {
            COM10001OutPut output = COM10001Service.process(txtUserName.Text, txtPassword.Text);
            if (!output.isSuccess)
            {
                // A failed call with no message, as happens when no server answers, falls back to
                // the generic connection-failure text.
                lblState.Text = output.msg ?? "连接服务器失败";
                return;
            }
            lblState.Text = "剩余 " + output.days + " 天，到期时间 " + output.endTime;
            // The tabs must be enabled before show, because show does nothing while they are
            // locked.
            tabs.Enabled = true;
            timer.Start();
            show();
        }

        //检查会话，失败时锁定页签
        private void check(object sender, EventArgs e)
        {
            COM10002OutPut output = COM10002Service.process();
            if (output.isSuccess)
                return;
            // Stopping the timer means no further checks run until the next successful login
            // starts it again.
            timer.Stop();
            tabs.Enabled = false;
            lblState.Text = output.msg ?? "连接服务器失败";
        }
    }
}
