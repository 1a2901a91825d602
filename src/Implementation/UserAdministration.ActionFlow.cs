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
    public partial class UserAdministration : Base, IUserAdministration
    {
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
