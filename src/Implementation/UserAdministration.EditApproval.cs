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
			var _dataTime = DateUtil.DatetimeToDateStrDB14(DateTime.Now);
			if (flagCommand == "EDIT")
			{
				//Delete berdasarkan flag is_deleted = 1
				var listleave = Db.base_sys_user.Where(a => a.landscape == landscape && a.user_id == userid && a.is_deleted == "1");
				foreach (var item in listleave)
				{
					Db.base_sys_user.DeleteObject(item);
				}
				// Like the deletion query, this one keeps to the passed landscape.
				var list = Db.base_sys_user.Where(a => a.landscape == landscape && a.user_id == userid && a.approval == "0" && (a.is_deleted != "1" || a.is_deleted == null));
				var count = list.Count();
				foreach (var d in list)
				{
					// Each row is deleted and a copy added rather than edited in place; the copy
					// keeps every column but the ones set below.
					var h2 = Clonehelper.Clone(d);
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
					Db.base_sys_user.DeleteObject(d);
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
    }

}
