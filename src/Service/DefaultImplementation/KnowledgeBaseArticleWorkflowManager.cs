using System.Collections;
using System.Security.Principal;
using log4net;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Manager class for Workflow logic on ad-hahoc changes.
    /// </summary>
    public class KnowledgeBaseArticleWorkflowManager : IKnowledgeBaseArticleWorkflowManager
    {
        /// <summary>
        /// The logger is registered under CaseWorkflowManager, so output from this class shows up
        /// under that logger name.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(typeof (CaseWorkflowManager));

        /// <summary>
        /// UserContextManager instance - resolved with Spring.
        /// </summary>
        protected IUserContextManager userContextManager;
        private ISupportCategoryManager supportCategoryManager;
        
        /// <summary>
        /// IUserContextManager instance - resolved with Spring.
        /// </summary>
        public IUserContextManager UserContextManager
        {
            set { this.userContextManager = value; }
        }

        /// <summary>
        /// CalsaVel.Service.ISupportCategoryManager instance - resolved with Spring.
        /// </summary>
        public ISupportCategoryManager SupportCategoryManager
        {
            set { this.supportCategoryManager = value; }
        }

        /// <summary>
        /// Returns a <see cref="IList">list</see> of actions to display in the UI.
        /// </summary>
        /// <param name="_kba">Active KnowledgeBaseArticle instance.</param>
        /// <param name="_isInEditMode">Flag indicating if the display is in edit or view mode.</param>
        /// <returns>IList instance containing actions to display in the workflow button bar.</returns>
        public IList GetFollowUpActions(KnowledgeBaseArticle _kba, bool _isInEditMode)
        {
            IList tmp_list = new ArrayList();

            IPrincipal tmp_user = this.userContextManager.CurrentPrincipal;
            // Cancel is always offered, whatever the article state or roles.
            tmp_list.Add("CancelAction");

            if (_kba != null)
            {
                // The null check is repeated here, but _kba is already known to be non-null inside
                // this branch.
                bool tmp_isKBAPersistent = (_kba != null) && _kba.isPersistent();
                ConfigurationItem tmp_configurationItem = _kba.configurationItem;

                if (tmp_isKBAPersistent)
                {
                    // Private articles need KBA.Edit.Private and public ones need KBA.Edit.
                    // Holding one role does not grant the other.
                    bool tmp_mayEdit = (tmp_user.IsInRole("KBA.Edit") && !_kba.isPrivate) || (tmp_user.IsInRole("KBA.Edit.Private") && _kba.isPrivate);

                    // Save is offered only while editing, with the same role rule as Edit.
                    if (tmp_mayEdit)
                    {
                        if (_isInEditMode)
                        {
                            tmp_list.Add("SaveAction");
                        }
                    }

                    if (!_isInEditMode)
                    {
                        if (tmp_mayEdit)
                        {
                            tmp_list.Add("EditAction");
                        }
                    }

                    if (_kba.status != (int) KnowledgeBaseArticleStatus.Published)
                    {
                        if (tmp_user.IsInRole("KBA.Publish"))
                        {
                            tmp_list.Add("PublishKBA");
                        }
                    }

					if (_kba.status != (int)KnowledgeBaseArticleStatus.Rejected)
					{
						if (tmp_user.IsInRole("KBA.Reject"))
						{
							tmp_list.Add("RejectKBA");
						}
					}

                    if (_kba.status != (int) KnowledgeBaseArticleStatus.Deleted)
                    {
                        if (tmp_user.IsInRole("KBA.Delete"))
                        {
                            // Together with the outer check, delete is offered only for articles
                            // that are neither published nor deleted.
                            if (_kba.status != (int) KnowledgeBaseArticleStatus.Published && _kba.status != (int) KnowledgeBaseArticleStatus.Deleted)
                            {
                                tmp_list.Add("DeleteAction");
                            }
                        }
                    }

                    // A deleted article cannot be closed, and a closed one is not offered Close
                    // again.
                    if (_kba.status != (int) KnowledgeBaseArticleStatus.Deleted)
                    {
                        if (_kba.status != (int) KnowledgeBaseArticleStatus.Closed)
                        {
                            if (tmp_user.IsInRole("KBA.Close"))
                            {
                                tmp_list.Add("CloseAction");
                            }
                        }
                    }
                }

                else if (tmp_user.IsInRole("KBA.Create"))
                {
                    tmp_list.Add("SaveAction");
                }
            }

            else
            {
                // With no article at all, the same create rule applies as for an unsaved article.
                if (tmp_user.IsInRole("KBA.Create"))
                {
                    tmp_list.Add("SaveAction");
                }
            }

            return tmp_list;
        }

        /// <summary>
        /// Checks if the active user is allowed to access a specific KnowledgeBaseArticle instance.
        /// </summary>
        /// <param name="_kba">KnowledgeBaseArticle instance to check for.</param>
        /// <returns>Wheather or not the current user is allowed to view the KnowledgeBaseArticle instance.</returns>
        public virtual bool checkIfAccessAllowed(KnowledgeBaseArticle _kba)
        {
            IPrincipal tmp_principal = this.userContextManager.CurrentPrincipal;
            User tmp_user = this.userContextManager.CurrentUser;

            bool tmp_result = false;

            // Unpublished articles are hidden from everyone without KBA.Search.Pending, whatever
            // their category rights.
            if (_kba.status != (int) KnowledgeBaseArticleStatus.Published && !tmp_principal.IsInRole("KBA.Search.Pending"))
            {
                return tmp_result;
            }

            // The || binds tighter than ?:, so this is true when either the category access or the
            // all-categories role holds.
            tmp_result = this.supportCategoryManager.IsUserAllowedToAccessSupportCategory(_kba.supportCategory, tmp_user) ||
                        tmp_principal.IsInRole("KBA.Search.AllCategories") ? true : false;

            return tmp_result;
        }
    }
}
