using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;



namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base	, IUserAdministration
    {
	

	/// <summary>
	/// EditApproval <see cref="UserAdministration.EditApproval"/>
	/// </summary>
	/// <param name="landscape"> &gt; <see cref="base_sys_user.landscape"/></param>
	/// <param name="approval"> &gt; <see cref="base_sys_user.approval"/></param>
	/// <param name="user_idlogin"> &gt; <see cref="base_sys_user.user_change"/></param>
	/// <param name="userid"> &gt; <see cref="base_sys_user.user_id"/></param>
	/// <param name="flagCommand"> &gt; "EDIT"</param>
	/// <param name="_model"> &lt; <see cref="SolreraResultBisnisModel"/></param>
        public void EditApproval(
			string landscape
			, string approval
			, string user_idlogin
			, string userid
			,string flagCommand
			, ref SolreraResultBisnisModel _model)
        {
		// Replaced before anything runs, so a caller always gets a fresh result whatever model it
		// passed in.
		_model = new SolreraResultBisnisModel();

		try
		{
			var _date = string.Empty;
			_date = string.IsNullOrEmpty(_date) ? DateUtil.DatetimeToDateStrDB8(DateTime.Today) : _date;
			var _dataTime = string.Empty;
			_dataTime = string.IsNullOrEmpty(_dataTime) ? DateUtil.DatetimeToDateStrDB14(DateTime.Now) : _dataTime;
			if (flagCommand == "EDIT")
			{
				bool isval = false;
				//Delete berdasarkan flag is_deleted = 1
				var listleave = Db.base_sys_user.Where(a => a.landscape == landscape && a.user_id == userid && a.is_deleted == "1");
				foreach (var item in listleave)
				{
					Db.base_sys_user.DeleteObject(item); isval = true;
				}
				// Like the deletion query, this one keeps to the passed landscape.
				var list = Db.base_sys_user.Where(a => a.landscape == landscape && a.user_id == userid && a.approval == "0" && (a.is_deleted != "1" || a.is_deleted == null));
				var count = list.Count();
				foreach (var d in list)
				{
					var c = d;
					// Each row is deleted and a copy added rather than edited in place; the copy
					// keeps every column but the ones set below.
					var h2 = Clonehelper.Clone(c);
					Clonehelper.ClearEntityReference(h2, false);
					h2.user_id = userid;
					h2.landscape = landscape;
					h2.locked = d.locked;
					h2.approval = approval;
					h2.status = d.status;
					h2.valid_from = d.valid_from;
					h2.valid_through = d.valid_through;
					h2.user_change = user_idlogin;
					h2.last_change = _dataTime;
					Db.base_sys_user.DeleteObject(c);
					Db.base_sys_user.AddObject(h2);
				}
			}
			// Runs for any flagCommand, but only "EDIT" queues changes; deletions and copies are
			// written together here.
			Db.SaveChanges();
			_model.Result = ResultType.OK;
			_model.Message = "OK";
		}
		catch (Exception ex)
		{
			_model.Result = ResultType.Error;
			// The exception text follows the prefix directly, with no separator.
			_model.Message = "Error Method ActionFlow" + ex.Message;
		}
        }

	/// <summary>
	/// ActionFlow: "APPROVE" makes the user's pending row the live one and approves the pending
	/// roles; "REJECT" drops the pending row and the pending roles; any other command changes
	/// nothing.
	/// </summary>
        public void ActionFlow(
			string landscape
			, string user_idlogin
			, string userid
			, string flagCommand
			, bool isSuperAdmin
			, bool isAdmin1
			, bool isAdmin2
			, List<V_UserRoles> RolesDeleted
			, List<V_UserRoles> RolesNonDeleted
			, ref SolreraResultBisnisModel _model)
        {
		_model = new SolreraResultBisnisModel();

		try
		{
			base.SolreraBeginTransaction();
			var _dataTime = DateUtil.DatetimeToDateStrDB14(DateTime.Now);
			var data_ent = Db.base_sys_user.Where(a => a.landscape == landscape && a.user_id == userid);
			if (flagCommand == "APPROVE")
			{
				// As in Update's Admin2 branch: the pending row becomes the live one and the
				// former live row is deleted.
				var w = data_ent.FirstOrDefault(a => a.approval == "1");
				if (w != null)
				{
					var item_approval = data_ent.FirstOrDefault(a => a.approval == "0");
					w.approval = "0";
					w.status = "1";
					w.locked = "0";
					w.user_change = user_idlogin;
					w.last_change = _dataTime;
					if (item_approval != null)
					{
						Db.base_sys_user.DeleteObject(item_approval);
					}
				}
				SetRoles(flagCommand, landscape, Db, isSuperAdmin, isAdmin1, isAdmin2, user_idlogin, userid, RolesDeleted, RolesNonDeleted);
			}
			else if (flagCommand == "REJECT")
			{
				foreach (var item in data_ent.Where(a => a.approval == "1"))
				{
					Db.base_sys_user.DeleteObject(item);
				}
				RejectRoles(landscape, userid);
			}
			Db.SaveChanges();
			base.SolreraTransaction.Commit();
			_model.Result = ResultType.OK;
			_model.Message = "OK";
		}
		catch (Exception ex)
		{
			_model.Result = ResultType.Error;
			_model.Message = "Error Method ActionFlow" + ex.Message;
			base.SolreraTransaction.Rollback();
		}
		finally
		{
			base.SolreraCloseTransaction();
		}
        }
    }

}
