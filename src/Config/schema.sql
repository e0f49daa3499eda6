-- Schema of the CalsaVel database on PostgreSQL: a table for every persistent class, named as in
-- its [PersistentClass], with the columns its [PersistentProperty] attributes name (classes that
-- share a table, such as Case and Problem in tbSupportCase, give it the union of their columns).
-- The key is a bigserial, a reference (FK) column holds the id of the referenced row as bigint.
-- Identifiers are unquoted, so PostgreSQL folds them to lower case; only the keyword columns of
-- tbMessage ("from", "to") are quoted. Loaded by setup-db.sh.

CREATE TABLE tb8DReport (
    tb8DReport_ID bigserial PRIMARY KEY,
    bo8DReportId text,
    dateCreated timestamp,
    title text,
    description text,
    status integer,
    tbMandator_ID bigint,
    tbSupportCase_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tb8DReportAttachment (
    tb8DReportAttachment_ID bigserial PRIMARY KEY,
    tb8DReport_ID bigint,
    boAttachmentId text,
    dateCreated timestamp,
    title text,
    filename text,
    size bigint,
    contentType text,
    content bytea,
    isPrivate boolean,
    isInFileSystem boolean,
    tbUser_ID bigint
);

CREATE TABLE tb8DReportHistoryEntry (
    tb8DReportHistoryEntry_ID bigserial PRIMARY KEY,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    content bytea,
    contentType text,
    size integer,
    tb8DReport_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tb8DReportMeasure (
    tb8DReportMeasure_ID bigserial PRIMARY KEY,
    bo8DReportMeasureId text,
    tb8DReport_ID bigint,
    title text,
    description text,
    discriminator text,
    status integer,
    escalationLevel integer,
    dateStart timestamp,
    dateEnd timestamp,
    nextEscalationDate timestamp,
    tbRequestForChange_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tbAttachment (
    tbAttachment_ID bigserial PRIMARY KEY,
    tbAttachmentHeader_ID bigint,
    boAttachmentId text,
    dateCreated timestamp,
    title text,
    filename text,
    size bigint,
    contentType text,
    content bytea,
    isPrivate boolean,
    isInFileSystem boolean,
    tbUser_ID bigint
);

CREATE TABLE tbAttachmentFilter (
    tbAttachmentFilter_ID bigserial PRIMARY KEY,
    extension text,
    isAllowed boolean
);

CREATE TABLE tbAttachmentHeader (
    tbAttachmentHeader_ID bigserial PRIMARY KEY
);

CREATE TABLE tbAvailabilityReport (
    tbAvailabilityReport_ID bigserial PRIMARY KEY,
    boAvailabilityReportId text,
    sizePDF integer,
    pdf bytea,
    dateCreated timestamp,
    contentType text,
    isReleased boolean,
    tbLocale_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbCaseAttachment (
    tbCaseAttachment_ID bigserial PRIMARY KEY,
    contentId text,
    tbSupportCase_ID bigint,
    boAttachmentId text,
    dateCreated timestamp,
    title text,
    filename text,
    size bigint,
    contentType text,
    content bytea,
    isPrivate boolean,
    isInFileSystem boolean,
    tbUser_ID bigint
);

CREATE TABLE tbCaseHistoryEntry (
    tbCaseHistoryEntry_ID bigserial PRIMARY KEY,
    boCaseHistoryEntryId text,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    filename text,
    size integer,
    contentType text,
    content bytea,
    tbSupportCase_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbCaseInvoice (
    tbCaseInvoice_ID bigserial PRIMARY KEY,
    boCaseInvoiceId text,
    amount numeric,
    cardNumber text,
    comment text,
    dateCreated timestamp,
    dateExported timestamp,
    exportToERP boolean,
    quantity integer,
    serviceProvider text,
    serviceType text,
    invoiceType text,
    tbSupportCase_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tbCaseITILPriority (
    tbCaseITILPriority_ID bigserial PRIMARY KEY,
    tbSupportCase_ID bigint,
    tbITILPriority_ID bigint
);

CREATE TABLE tbCaseNote (
    tbCaseNote_ID bigserial PRIMARY KEY,
    boCaseNoteId text,
    dateCreated timestamp,
    noteText text,
    isPrivate boolean,
    sendToCustomer boolean,
    sendOverWebService boolean,
    sendError boolean,
    type text,
    tbSupportCase_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tbCasePoll (
    tbCasePoll_ID bigserial PRIMARY KEY,
    tbPoll_ID bigint,
    tbSupportCase_ID bigint,
    comment text,
    tbPollAnswer01_ID bigint,
    tbPollAnswer02_ID bigint,
    tbPollAnswer03_ID bigint,
    tbPollAnswer04_ID bigint,
    tbPollAnswer05_ID bigint,
    tbPollAnswer06_ID bigint,
    tbPollAnswer07_ID bigint,
    tbPollAnswer08_ID bigint,
    tbPollAnswer09_ID bigint,
    tbPollAnswer10_ID bigint,
    dateCreated timestamp
);

CREATE TABLE tbCaseQuotation (
    tbCaseQuotation_ID bigserial PRIMARY KEY,
    companyName text,
    customerName text,
    tbCaseQuotationContact_ID bigint,
    tbSupportCase_ID bigint,
    createdDate timestamp,
    notes text,
    paymentTerms text,
    deliveryTerms text,
    pricesValid text,
    contactName text,
    generateOrder boolean,
    sapOrderNumber text,
    orderType text,
    orderDate timestamp,
    shipDate timestamp,
    creditCardOrder boolean,
    creditCardType text,
    creditCardName text,
    creditCardNumber text,
    creditCardExpirationMonth text,
    creditCardExpirationYear text,
    poNumber text,
    shippingInformation text,
    shippingAccountNumber text,
    comment text
);

CREATE TABLE tbCaseQuotationContact (
    tbCaseQuotationContact_ID bigserial PRIMARY KEY,
    salesOffice text,
    salesPhone text,
    salesEmail text,
    phone text,
    email text,
    fax text,
    billingSapNo text,
    billingCompanyName text,
    billingName text,
    billingPhone text,
    billingStreet text,
    billingCity text,
    billingZip text,
    shippingSapNo text,
    shippingCompanyName text,
    shippingName text,
    shippingPhone text,
    shippingStreet text,
    shippingCity text,
    shippingZip text
);

CREATE TABLE tbCaseQuotationItem (
    tbCaseQuotationItem_ID bigserial PRIMARY KEY,
    tbCaseQuotation_ID bigint,
    boCaseQuotationItemId text,
    quantity integer,
    partNumber text,
    description text,
    price numeric,
    extendedPrice numeric,
    shipping text
);

CREATE TABLE tbCaseSolution (
    tbCaseSolution_ID bigserial PRIMARY KEY,
    boCaseSolutionId text,
    dateCreated timestamp,
    solutionText text,
    sendToCustomer boolean,
    tbUser_ID bigint,
    tbSupportCase_ID bigint,
    tbErrorClassificationItem_ID bigint,
    tbSolutionClassificationItem_ID bigint,
    tbCustomAttributeHeader_ID bigint
);

CREATE TABLE tbCaseType (
    tbCaseType_ID bigserial PRIMARY KEY,
    boCaseTypeId text
);

CREATE TABLE tbCaseTypeTemplate (
    tbCaseTypeTemplate_ID bigserial PRIMARY KEY,
    boCaseTypeTemplateId text,
    eightDReport boolean,
    eightDReportResponsibility boolean,
    sendOverWebService boolean,
    malfunction boolean
);

CREATE TABLE tbChange (
    tbChange_ID bigserial PRIMARY KEY,
    boChangeId text,
    description text,
    title text,
    dateCreated timestamp,
    dateStart timestamp,
    dateEnd timestamp,
    status integer,
    priority integer,
    furtherPlanningRequired boolean,
    isPrivate boolean,
    emailNotification boolean,
    smsNotification boolean,
    notifyAlways boolean,
    notifyOnlyOverdue boolean,
    tbUser_ID bigint,
    tbCreatedByUser_ID bigint,
    tbSupervisorUser_ID bigint,
    tbProcessorUser_ID bigint,
    tbChangeCategory_ID bigint,
    tbMandator_ID bigint,
    tbRelease_ID bigint
);

CREATE TABLE tbChangeCategory (
    tbChangeCategory_ID bigserial PRIMARY KEY,
    boChangeCategoryId text,
    category integer,
    releaseByOwner boolean,
    tbMandator_ID bigint
);

CREATE TABLE tbChangeTemplate (
    tbChangeTemplate_ID bigserial PRIMARY KEY,
    boChangeTemplateId text,
    title text,
    description text,
    cause integer,
    furtherPlanningRequired boolean,
    isPrivate boolean,
    urgency integer,
    priority integer,
    isMalfunction boolean,
    isCriticalPart boolean,
    numberClients integer,
    numberServers integer,
    isDowntimeRequired boolean,
    tbSupervisorUser_ID bigint,
    tbProcessorUser_ID bigint,
    tbMandator_ID bigint,
    tbChangeCategory_ID bigint
);

CREATE TABLE tbClassification (
    tbClassification_ID bigserial PRIMARY KEY,
    boClassificationId text,
    tbMandator_ID bigint,
    classificationType text
);

CREATE TABLE tbClassificationItem (
    tbClassificationItem_ID bigserial PRIMARY KEY,
    boClassificationItemId text,
    tbClassification_ID bigint
);

CREATE TABLE tbCompany (
    tbCompany_ID bigserial PRIMARY KEY,
    companyName text,
    externalCompanyNumber text,
    street text,
    city text,
    zipCode text,
    email text,
    phone text,
    fax text,
    searchPhone text,
    searchFax text,
    status integer,
    dateCreated timestamp,
    dateLastChanged timestamp,
    dateLastImported timestamp,
    tbCustomAttributeHeader_ID bigint,
    tbCountry_ID bigint
);

CREATE TABLE tbCompanyPSCCards (
    tbCompanyPSCCards_ID bigserial PRIMARY KEY,
    externalCompanyNumber text,
    cardNumbers text
);

CREATE TABLE tbCompanyRelation (
    tbCompanyRelation_ID bigserial PRIMARY KEY,
    tbParentCompany_ID bigint,
    tbChildCompany_ID bigint,
    tbCustomAttributeHeader_ID bigint
);

CREATE TABLE tbConfigurationItem (
    tbConfigurationItem_ID bigserial PRIMARY KEY,
    boConfigurationItemId text,
    name text,
    acronym text,
    status integer,
    isExternallyManaged boolean,
    isRelevantForAvailabilityCalculation boolean,
    dateCreated timestamp,
    dateLastChanged timestamp,
    numberChanges integer,
    kommentar text,
    tbMandator_ID bigint,
    tbCustomAttributeHeader_ID bigint,
    tbAttachmentHeader_ID bigint
);

CREATE TABLE tbConfigurationItemHistoryEntry (
    tbConfigurationItemHistoryEntry_ID bigserial PRIMARY KEY,
    boConfigurationItemHistoryEntryId text,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    tbConfigurationItem_ID bigint,
    tbTask_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbCountry (
    tbCountry_ID bigserial PRIMARY KEY,
    boCountryId text,
    description text,
    isoCode text
);

CREATE TABLE tbCustomAttribute (
    tbCustomAttribute_ID bigserial PRIMARY KEY,
    tbCustomAttributeHeader_ID bigint,
    tbCustomAttributeTemplate_ID bigint,
    value text
);

CREATE TABLE tbCustomAttributeGroup (
    tbCustomAttributeGroup_ID bigserial PRIMARY KEY,
    boCustomAttributeGroupId text,
    ownerClass text,
    isDefault boolean,
    tbMandator_ID bigint
);

CREATE TABLE tbCustomAttributeHeader (
    tbCustomAttributeHeader_ID bigserial PRIMARY KEY,
    tbCustomAttributeGroup_ID bigint
);

CREATE TABLE tbCustomAttributeHistoryEntry (
    tbCustomAttributeHistoryEntry_ID bigserial PRIMARY KEY,
    changeText text,
    changeTextFallback text,
    changeTextValue text,
    tbRelatedObjectID bigint,
    ownerClass text,
    dateCreated timestamp,
    field text,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbCustomAttributeTemplate (
    tbCustomAttributeTemplate_ID bigserial PRIMARY KEY,
    boCustomAttributeTemplateId text,
    defaultValue text,
    isMandatory boolean,
    ownerClass text,
    uiElement text,
    validationExpression text,
    valueList text,
    displayOrder integer,
    exportName text,
    exportURL text,
    visibleInPool boolean,
    tbMandator_ID bigint
);

CREATE TABLE tbDescription (
    tbDescription_ID bigserial PRIMARY KEY,
    boDescriptionId text,
    description text,
    tbLocale_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbDynamicGUIConfiguration (
    tbDynamicGUIConfiguration_ID bigserial PRIMARY KEY,
    xmlConfiguration text,
    name text,
    description text,
    internal boolean,
    tbDynamicGUIType_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbDynamicGUIType (
    tbDynamicGUIType_ID bigserial PRIMARY KEY,
    name text,
    schemaType text
);

CREATE TABLE tbEmailConfigurationEntry (
    tbEmailConfigurationEntry_ID bigserial PRIMARY KEY,
    tbEmailTemplate_ID bigint,
    tbUser_ID bigint,
    tbSupportCategory_ID bigint,
    configurationValue boolean
);

CREATE TABLE tbEmailTemplate (
    tbEmailTemplate_ID bigserial PRIMARY KEY,
    boEmailTemplateId text,
    isInternal boolean,
    tbMandator_ID bigint
);

CREATE TABLE tbForwardScheduleOfChanges (
    tbForwardScheduleOfChanges_ID bigserial PRIMARY KEY,
    boForwardScheduleOfChangesId text,
    description text,
    title text,
    dateCreated timestamp,
    dateStart timestamp,
    dateEnd timestamp,
    status integer,
    furtherPlanningRequired boolean,
    isPrivate boolean,
    emailNotification boolean,
    smsNotification boolean,
    notifyAlways boolean,
    notifyOnlyOverdue boolean,
    tbUser_ID bigint,
    tbProcessorUser_ID bigint,
    tbCreatedByUser_ID bigint,
    tbChange_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbForwardScheduleOfChangesHistoryEntry (
    tbForwardScheduleOfChangesHistoryEntry_ID bigserial PRIMARY KEY,
    boForwardScheduleOfChangesHistoryEntryId text,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    tbForwardScheduleOfChanges_ID bigint,
    tbTask_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbGlobalSettings (
    tbGlobalSettings_ID bigserial PRIMARY KEY,
    physicalApplicationPath text,
    boGlobalSettingsId text,
    failedLoginsToDisableUser integer,
    identificationParameterValidityInterval integer,
    passwordChangeInterval integer,
    passwordSecurityPolicy text,
    smtpServer text,
    smsCustomerID text,
    smsRate text,
    smsUsername text,
    smsPassword text,
    smsURL text,
    smsSenderAddress text,
    smsRecipientAddress text,
    defaultEmail text,
    errorEmail text,
    applicationName text,
    sendCaseCloseMails boolean,
    closeCaseToFirstLevel boolean,
    rowsPerDataGridPage integer,
    refreshTimerInterval integer,
    applicationURL text,
    applicationLogoURL text,
    applicationLeftLogoURL text,
    applicationLogoBgColor text,
    changePriorityOnReopenCase boolean,
    restartEscalationOnPriorityChange boolean,
    supportCaseExportInterval integer,
    enableWorkingTimes boolean,
    showFullUserNames boolean,
    selectTopNumber integer,
    tbLocale_ID bigint,
    truncatePhoneNumber integer,
    delayMenuOnMouseOver integer,
    menuOpeningType integer,
    MaterialCustomAttributeGroupBoId text,
    ServiceCustomAttributeGroupBoId text,
    Customization text,
    MaximumTimeSpanForFinishDate integer,
    technicianScheduleWeekCount integer,
    CloseCaseWithServiceCalls boolean,
    CloseCaseWithOpenServiceCallsAllowed boolean,
    SlaMailReminderNumberOfDays integer,
    SlaMailReminderDefaultStatus boolean,
    RowsPerWebPartGridView integer,
    RequireUniqueEmails boolean,
    EnableServiceCallItemServiceDate boolean
);

CREATE TABLE tbHoliday (
    tbHoliday_ID bigserial PRIMARY KEY,
    holidayName text,
    holidayDate timestamp,
    tbWorkingHourGroup_ID bigint
);

CREATE TABLE tbITILPriority (
    tbITILPriority_ID bigserial PRIMARY KEY,
    boITILPriorityId text,
    discriminator text,
    weight integer,
    tbMandator_ID bigint
);

CREATE TABLE tbKnowledgeBaseArticle (
    tbKnowledgeBaseArticle_ID bigserial PRIMARY KEY,
    boKnowledgeBaseArticleId text,
    discriminator text,
    title text,
    keywords text,
    isPrivate boolean,
    status integer,
    problem text,
    solution text,
    notes text,
    dateCreated timestamp,
    dateSolved timestamp,
    tbSupportCategory_ID bigint,
    tbUser_ID bigint,
    tbConfigurationItem_ID bigint,
    tbSupportCase_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbKnowledgeBaseArticleHistoryEntry (
    tbKnowledgeBaseArticleHistoryEntry_ID bigserial PRIMARY KEY,
    boKnowledgeBaseArticleHistoryEntryId text,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    filename text,
    size integer,
    contentType text,
    content bytea,
    tbKnowledgeBaseArticle_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbKnowledgeBaseAttachment (
    tbKnowledgeBaseAttachment_ID bigserial PRIMARY KEY,
    tbKnowledgeBaseArticle_ID bigint,
    boAttachmentId text,
    dateCreated timestamp,
    title text,
    filename text,
    size bigint,
    contentType text,
    content bytea,
    isPrivate boolean,
    isInFileSystem boolean,
    tbUser_ID bigint
);

CREATE TABLE tbLanguage (
    tbLanguage_ID bigserial PRIMARY KEY,
    boLanguageId text,
    isoCode text
);

CREATE TABLE tbLicenseStatistic (
    tbLicenseStatistic_ID bigserial PRIMARY KEY,
    boLicenseStatisticId text,
    dateChecked timestamp,
    server text,
    userSessions bigint,
    customerSessions bigint,
    technicianSessions bigint,
    userLoginNames text,
    customerLoginNames text,
    technicianLoginNames text,
    isSummary boolean
);

CREATE TABLE tbLocale (
    tbLocale_ID bigserial PRIMARY KEY,
    boLocaleId text,
    tbLanguage_ID bigint,
    tbCountry_ID bigint
);

CREATE TABLE tbLoginHistory (
    tbLoginHistory_ID bigserial PRIMARY KEY,
    loginName text,
    action text,
    dateCreated timestamp
);

CREATE TABLE tbMandator (
    tbMandator_ID bigserial PRIMARY KEY,
    boMandatorId text,
    description text,
    timeZone integer,
    tbLocale_ID bigint,
    applicationLogoURL text,
    applicationLeftLogoURL text,
    applicationLogoBgColor text,
    defaultEmail text,
    defaultCaseCommunicationMode integer,
    showCustomerAssociateInIncident boolean,
    maxOccupationLevel integer,
    startPageIncidentDetail integer,
    showMailCompact integer,
    countRowsCompactMode integer,
    displayAllServicesInServiceCall boolean,
    forceFinishDateForStatusOnHold boolean,
    setPrivateFlagForIncidentCommentsAndAttachments boolean,
    enableConfigurationItemAutoSearch boolean,
    resumeEscalationByClosingProblems boolean,
    incidentPrefix text,
    wordTemplatePath text,
    sendCaseUpdateMailsOnlyToOwner boolean,
    ownActionMail boolean,
    entranceMandatory boolean
);

CREATE TABLE tbMessage (
    tbMessage_ID bigserial PRIMARY KEY,
    type integer,
    date timestamp,
    dateReceived timestamp,
    dateSent timestamp,
    "from" text,
    "to" text,
    cc text,
    bcc text,
    subject text,
    text text,
    htmlText text,
    isPrivate boolean,
    tbUser_ID bigint,
    tbSupportCase_ID bigint
);

CREATE TABLE tbNote (
    tbNote_ID bigserial PRIMARY KEY,
    dateCreated timestamp,
    text text,
    tbUser_ID bigint
);

CREATE TABLE tbPageState (
    tbPageState_ID bigserial PRIMARY KEY,
    pageStateKey text,
    value text,
    sessionId text,
    dateCreated timestamp
);

CREATE TABLE tbPersonalizationData (
    tbPersonalizationData_ID bigserial PRIMARY KEY,
    key text,
    data bytea,
    tbPersonalizationEntry_ID bigint
);

CREATE TABLE tbPersonalizationEntry (
    tbPersonalizationEntry_ID bigserial PRIMARY KEY,
    tbUser_ID bigint,
    tbRole_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbPoll (
    tbPoll_ID bigserial PRIMARY KEY,
    name text,
    pollText text,
    isActive boolean,
    question01 text,
    question02 text,
    question03 text,
    question04 text,
    question05 text,
    question06 text,
    question07 text,
    question08 text,
    question09 text,
    question10 text,
    questionComment text,
    tbParentPoll_ID bigint,
    tbLocale_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbPollAnswer (
    tbPollAnswer_ID bigserial PRIMARY KEY,
    questionNo integer,
    text text,
    value text,
    sortOrder integer,
    tbParentPollAnswer_ID bigint,
    tbPoll_ID bigint
);

CREATE TABLE tbPriority (
    tbPriority_ID bigserial PRIMARY KEY,
    boPriorityId text,
    sortValue integer,
    escalationLevel1Threshold integer,
    escalationLevel2Threshold integer,
    escalationLevel2ThresholdMail integer,
    overdueThreshold integer,
    isDefault boolean,
    escalationWeight integer,
    tbPriorityGroup_ID bigint
);

CREATE TABLE tbPriorityGroup (
    tbPriorityGroup_ID bigserial PRIMARY KEY,
    boPriorityGroupId text,
    tbMandator_ID bigint
);

CREATE TABLE tbRelease (
    tbRelease_ID bigserial PRIMARY KEY,
    boReleaseId text,
    title text,
    description text,
    dateCreated timestamp,
    status integer,
    datePlannedBegin timestamp,
    datePlannedEnd timestamp,
    tbCreatedByUser_ID bigint,
    tbSupervisorUser_ID bigint,
    tbProcessorUser_ID bigint
);

CREATE TABLE tbRemoteIncidentRelation (
    tbRemoteIncidentRelation_ID bigserial PRIMARY KEY,
    remoteCaseBoId text,
    remoteCaseSecretKey text,
    remoteCaseStatus integer,
    remoteCaseTitle text,
    isSourceOfRelation boolean,
    tbRemoteSystemConnection_ID bigint,
    tbSupportCase_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tbRemoteSystemConnection (
    tbRemoteSystemConnection_ID bigserial PRIMARY KEY,
    remoteSystemAddress text,
    remoteSystemConnectionName text,
    connectionAccessKey text,
    remoteSystemDisplayName text,
    enabled boolean,
    connectionType integer,
    tbMandator_ID bigint
);

CREATE TABLE tbRemoteSystemUserActivation (
    tbRemoteSystemUserActivation_ID bigserial PRIMARY KEY,
    tbRemoteSystemConnection_ID bigint,
    tbUser_ID bigint,
    isActivated boolean
);

CREATE TABLE tbRequestForChange (
    tbRequestForChange_ID bigserial PRIMARY KEY,
    boRequestForChangeId text,
    title text,
    description text,
    cause integer,
    dateCreated timestamp,
    dateStart timestamp,
    dateEnd timestamp,
    status integer,
    furtherPlanningRequired boolean,
    isPrivate boolean,
    urgency integer,
    priority integer,
    isMalfunction boolean,
    isCriticalPart boolean,
    numberClients integer,
    numberServers integer,
    isDowntimeRequired boolean,
    datePlannedBegin timestamp,
    datePlannedEnd timestamp,
    dateMalfunctionBegin timestamp,
    dateMalfunctionEnd timestamp,
    emailNotification boolean,
    smsNotification boolean,
    notifyAlways boolean,
    notifyOnlyOverdue boolean,
    tbUser_ID bigint,
    tbCreatedByUser_ID bigint,
    tbSupervisorUser_ID bigint,
    tbProcessorUser_ID bigint,
    tbChangeCategory_ID bigint,
    tbMandator_ID bigint,
    tbSupportCase_ID bigint,
    tbChange_ID bigint,
    tbRelease_ID bigint,
    tbAttachmentHeader_ID bigint
);

CREATE TABLE tbRight (
    tbRight_ID bigserial PRIMARY KEY,
    boRightId text,
    specificValue text
);

CREATE TABLE tbRole (
    tbRole_ID bigserial PRIMARY KEY,
    boRoleId text,
    lastChangeDate timestamp,
    isCustomerRole boolean,
    startpage text,
    tbMandator_ID bigint
);

CREATE TABLE tbSapServiceNotification (
    tbSapServiceNotification_ID bigserial PRIMARY KEY,
    boSapServiceNotificationId text,
    sentXmlData text,
    dateCreated timestamp,
    tbSupportCase_ID bigint
);

CREATE TABLE tbServiceCall (
    tbServiceCall_ID bigserial PRIMARY KEY,
    tbAttachmentHeader_ID bigint,
    tbServiceCallAttachmentHeader_ID bigint,
    tbCustomAttributeHeader_ID bigint,
    tbCustomer_ID bigint,
    tbCustomerDelivery_ID bigint,
    tbTask_ID bigint,
    tbUser_ID bigint,
    tbHiddenAttachmentHeader_ID bigint,
    workReport text
);

CREATE TABLE tbServiceCallConfigurationItem (
    tbServiceCallConfigurationItem_ID bigserial PRIMARY KEY,
    tbServiceCall_ID bigint,
    tbConfigurationItem_ID bigint
);

CREATE TABLE tbServiceCallItem (
    tbServiceCallItem_ID bigserial PRIMARY KEY,
    boServiceCallItemId text,
    description text,
    discriminator text,
    dateCreated timestamp,
    dateFrom timestamp,
    dateTo timestamp,
    quantity numeric,
    price numeric,
    tbServiceCall_ID bigint,
    tbConfigurationItem_ID bigint,
    tbMaterialStorageLocationItem_ID bigint
);

CREATE TABLE tbServiceLevelAgreement (
    tbServiceLevelAgreement_ID bigserial PRIMARY KEY,
    externalSlaId text,
    name text,
    description text,
    startDate timestamp,
    endDate timestamp,
    status integer,
    reminderStatus integer,
    reminderNumberOfDays integer,
    tbCompany_ID bigint,
    tbMandator_ID bigint,
    tbCustomAttributeHeader_ID bigint,
    tbAttachmentHeader_ID bigint
);

CREATE TABLE tbServiceLevelAgreementHistoryEntry (
    tbServiceLevelAgreementHistoryEntry_ID bigserial PRIMARY KEY,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    field text,
    tbServiceLevelAgreement_ID bigint,
    tbServiceLevelAgreementPosition_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbServiceLevelAgreementPosition (
    tbServiceLevelAgreementPosition_ID bigserial PRIMARY KEY,
    boPositionId text,
    positionName text,
    status integer,
    dateLastImported timestamp,
    tbServiceLevelAgreement_ID bigint,
    tbPriority_ID bigint,
    tbPriorityGroup_ID bigint
);

CREATE TABLE tbServiceLevelAgreementPositionConfigurationItem (
    tbServiceLevelAgreementPositionConfigurationItem_ID bigserial PRIMARY KEY,
    tbServiceLevelAgreementPosition_ID bigint,
    tbConfigurationItem_ID bigint,
    dateLastImported timestamp
);

CREATE TABLE tbServiceLevelAgreementUser (
    tbServiceLevelAgreementUser_ID bigserial PRIMARY KEY,
    tbServiceLevelAgreement_ID bigint,
    tbUser_ID bigint,
    expirationMailSent boolean,
    dateLastImported timestamp
);

CREATE TABLE tbSupportCase (
    tbSupportCase_ID bigserial PRIMARY KEY,
    boSupportCaseId text,
    discriminator text,
    caseStatus integer,
    communicationMode integer,
    dateCreated timestamp,
    dateEscalationStart timestamp,
    dateEscalationOverdue timestamp,
    dateEscalationLevel1 timestamp,
    dateEscalationLevel2 timestamp,
    dateEscalationLevel2Mail timestamp,
    dateFirstResponse timestamp,
    dateLastChanged timestamp,
    dateMessaged timestamp,
    dateSolved timestamp,
    dateConsideredFinished timestamp,
    dateClosed timestamp,
    entrance integer,
    escalationLevel integer,
    problemsRelatedCount integer,
    isOverdue boolean,
    isPrivate boolean,
    messageCustomer boolean,
    problemDescription text,
    problemTitle text,
    replyType integer,
    pscCardNumber text,
    pscPin text,
    pollIdentificationParameter text,
    pollMailSent boolean,
    secretKey text,
    reactionTime integer,
    solutionTime integer,
    timeTrackingTotal integer,
    tbCustomer_ID bigint,
    tbCustomerDelivery_ID bigint,
    tbCustomerAssociate_ID bigint,
    tbPriority_ID bigint,
    tbReactionTimePriority_ID bigint,
    tbSupportCategory_ID bigint,
    tbLocale_ID bigint,
    tbSupportLevel_ID bigint,
    tbUser_ID bigint,
    tbLastUser_ID bigint,
    tbCreatedByUser_ID bigint,
    tbOwnerUser_ID bigint,
    tbSupportTeam_ID bigint,
    tbCustomAttributeHeader_ID bigint,
    tbTaskHeader_ID bigint,
    sendPollMail integer,
    benchmark text,
    benchmarkComment text,
    sendOverWebService boolean,
    externalActionLog text,
    externalLastStatus text,
    externalTicketId text,
    externalTicketId2 text,
    problemTitle2 text,
    problemTitle3 text,
    malfunction boolean
);

CREATE TABLE tbSupportCaseConfigurationItem (
    tbSupportCaseConfigurationItem_ID bigserial PRIMARY KEY,
    tbSupportCase_ID bigint,
    tbConfigurationItem_ID bigint,
    tbCustomAttributeHeader_ID bigint
);

CREATE TABLE tbSupportCategory (
    tbSupportCategory_ID bigserial PRIMARY KEY,
    boSupportCategoryId text,
    createCases boolean,
    hierarchyLevel integer,
    emailSenderAddress text,
    enableEscalation boolean,
    sendEmailNotification boolean,
    sendCustomerEmailNotifications boolean,
    sendSurveyEmailNotifications boolean,
    escalationLevel1RecipientList text,
    escalationLevel2RecipientList text,
    categoryForServiceCallIncidentsFromMobileClient boolean,
    tbParentCategory_ID bigint,
    tbPriorityGroup_ID bigint,
    tbErrorClassification_ID bigint,
    tbSolutionClassification_ID bigint,
    tbWorkingHourGroup_ID bigint,
    tbConfigurationItem_ID bigint,
    tbMandator_ID bigint,
    timeTrackingEnabled boolean,
    timeTrackingMandatory boolean,
    tbServiceClassification_ID bigint
);

CREATE TABLE tbSupportLevel (
    tbSupportLevel_ID bigserial PRIMARY KEY,
    boSupportLevelId text,
    name text,
    level integer
);

CREATE TABLE tbSupportTeam (
    tbSupportTeam_ID bigserial PRIMARY KEY,
    name text,
    tbMandator_ID bigint,
    tbSupportLevel_ID bigint
);

CREATE TABLE tbSyncSettings (
    tbSyncSettings_ID bigserial PRIMARY KEY,
    clientId uuid,
    seed integer,
    increment integer
);

CREATE TABLE tbSystemAllocationItem (
    tbSystemAllocationItem_ID bigserial PRIMARY KEY,
    description text,
    dateItem timestamp,
    visibility boolean,
    tbConfigurationItem_ID bigint
);

CREATE TABLE tbTask (
    tbTask_ID bigserial PRIMARY KEY,
    boTaskId text,
    title text,
    description text,
    discriminator text,
    comment text,
    status integer,
    dateStart timestamp,
    dateEnd timestamp,
    dateStart2 timestamp,
    dateEnd2 timestamp,
    dateStart3 timestamp,
    dateEnd3 timestamp,
    emailNotification boolean,
    smsNotification boolean,
    includeInDowntimeCalculations boolean,
    isPrivate boolean,
    isLocked boolean,
    externalTicketId text,
    externalLastStatus text,
    accountingHours numeric,
    taskAccountingInfo text,
    tbUser_ID bigint,
    tbCreatedByUser_ID bigint,
    tbConfigurationItem_ID bigint,
    tbTaskHeader_ID bigint,
    tbMandator_ID bigint
);

CREATE TABLE tbTaskHeader (
    tbTaskHeader_ID bigserial PRIMARY KEY
);

CREATE TABLE tbTaskHistoryEntry (
    tbTaskHistoryEntry_ID bigserial PRIMARY KEY,
    field text,
    changeText text,
    changeTextFallback text,
    dateCreated timestamp,
    tbTask_ID bigint,
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint
);

CREATE TABLE tbTechnicianQualification (
    tbTechnicianQualification_ID bigserial PRIMARY KEY,
    boTechnicianQualificationId text
);

CREATE TABLE tbTimeTracking (
    tbTimeTracking_ID bigserial PRIMARY KEY,
    tbSupportCase_ID bigint,
    dateCreated timestamp,
    tbCreatedByUser_ID bigint,
    duration integer
);

CREATE TABLE tbTransactionQueue (
    tbTransactionQueue_ID bigserial PRIMARY KEY,
    contentType integer,
    contentID bigint,
    transactionStatus integer,
    transactionFailure integer,
    dateLastTransaction timestamp,
    dateCreated timestamp,
    tbRemoteIncidentRelation_ID bigint,
    numberOfTries smallint,
    tbCreatedByUser_ID bigint
);

CREATE TABLE tbUser (
    tbUser_ID bigserial PRIMARY KEY,
    boUserId text,
    discriminator text,
    loginName text,
    password text,
    failedLogins integer,
    timeZone integer,
    lastPasswordChangeDate timestamp,
    lastLoginDate timestamp,
    status integer,
    email text,
    identificationParameter text,
    remoteAuthenticationKey text,
    remoteAuthenticationId text,
    delayMenuOnMouseOver integer,
    menuOpeningType integer,
    identificationParameterCreatedDate timestamp,
    registrationIdentificationParameter text,
    externalContactNumber text,
    externalBusinessAssociateNumber text,
    externalDeliveryNumber text,
    externalLoginName text,
    sendError boolean,
    salutation integer,
    firstName text,
    lastName text,
    oldCompanyName text,
    street text,
    city text,
    zipCode text,
    businessPhone text,
    businessPhone2 text,
    businessFax text,
    mobilePhone text,
    privatePhone text,
    privateFax text,
    searchPhone text,
    searchFax text,
    emailNotification boolean,
    escalationEmails boolean,
    pollEmails boolean,
    smsNotification boolean,
    customerIdentificationParameter text,
    dateCreated timestamp,
    dateLastChanged timestamp,
    dateLastImported timestamp,
    isAway boolean,
    ownActionMail integer,
    userStartPageIncidentDetail integer,
    userShowMailCompact integer,
    userCountRowsCompactMode integer,
    technicianScheduleWeekCount integer,
    tbLocale_ID bigint,
    tbRole_ID bigint,
    tbCustomAttributeHeader_ID bigint,
    tbCountry_ID bigint,
    tbCompany_ID bigint,
    tbTechnicianQualification_ID bigint
);

CREATE TABLE tbUserConfigurationItem (
    tbUserConfigurationItem_ID bigserial PRIMARY KEY,
    boUserConfigurationItemId text,
    relationType text,
    tbUser_ID bigint,
    tbCompany_ID bigint,
    tbConfigurationItem_ID bigint,
    tbCustomAttributeHeader_ID bigint
);

CREATE TABLE tbUserUnavailability (
    tbUserUnavailability_ID bigserial PRIMARY KEY,
    unavailabilityType integer,
    unavailabilityDate timestamp,
    tbUser_ID bigint
);

CREATE TABLE tbWordDocumentCache (
    tbWordDocumentCache_ID bigserial PRIMARY KEY,
    fileName text,
    contentType text,
    content bytea,
    size integer,
    dateCreated timestamp
);

CREATE TABLE tbWordTemplate (
    tbWordTemplate_ID bigserial PRIMARY KEY,
    boWordTemplateId text,
    description text,
    fileName text,
    ownerClass text,
    tbMandator_ID bigint
);

CREATE TABLE tbWorkingHour (
    tbWorkingHour_ID bigserial PRIMARY KEY,
    weekday text,
    beginTime timestamp,
    endTime timestamp,
    tbWorkingHourGroup_ID bigint
);

CREATE TABLE tbWorkingHourGroup (
    tbWorkingHourGroup_ID bigserial PRIMARY KEY,
    boWorkingHourGroupId text,
    tbMandator_ID bigint
);

CREATE TABLE tbXmlConfiguration (
    tbXmlConfiguration_ID bigserial PRIMARY KEY,
    tbXMLConfigurationType_ID bigint,
    xmlConfiguration text,
    name text,
    description text,
    tbMandator_ID bigint
);

CREATE TABLE tbXMLConfigurationType (
    tbXMLConfigurationType_ID bigserial PRIMARY KEY,
    name text,
    configArea text,
    allowsMandatorDependency boolean
);

-- The global settings that the object context loads (boGlobalSettingsId 'default'); the columns
-- left out keep the defaults of the GlobalSettings class.
-- The default locale is English in the United Kingdom.
INSERT INTO tbLanguage (boLanguageId, isoCode) VALUES ('en', 'en');
INSERT INTO tbCountry (boCountryId, description, isoCode) VALUES ('GB', 'United Kingdom', 'GB');
INSERT INTO tbLocale (boLocaleId, tbLanguage_ID, tbCountry_ID) VALUES ('en-GB', 1, 1);
INSERT INTO tbGlobalSettings (boGlobalSettingsId, applicationName, applicationURL, smtpServer, defaultEmail, errorEmail,
                              selectTopNumber, rowsPerDataGridPage, failedLoginsToDisableUser, passwordChangeInterval, smsURL, tbLocale_ID)
VALUES ('default', 'CalsaVel', 'http://127.0.0.1/', '127.0.0.1', 'calsavel@localhost', 'calsavel@localhost',
        500, 20, 3, 0, 'http://127.0.0.1:8793/sms', 1);

-- Relation tables of problems, knowledge base, changes and forward schedules of changes (no domain
-- class): a row links the two ids it names.
CREATE TABLE tbCaseAndKnowledgeBaseArticleRelation (
    tbSupportCase_ID bigint,
    tbKnowledgeBaseArticle_ID bigint
);

CREATE TABLE tbRequestForChangeAndTaskRelation (
    tbRequestForChange_ID bigint,
    tbTask_ID bigint
);

CREATE TABLE tbChangeAndTaskRelation (
    tbChange_ID bigint,
    tbTask_ID bigint
);

CREATE TABLE tbChangeTemplateAndTaskRelation (
    tbChangeTemplate_ID bigint,
    tbTask_ID bigint
);

CREATE TABLE tbForwardScheduleOfChangesAndTaskRelation (
    tbForwardScheduleOfChanges_ID bigint,
    tbTask_ID bigint
);

CREATE TABLE tbForwardScheduleOfChangesRelation (
    tbMasterForwardScheduleOfChanges_ID bigint,
    tbChildForwardScheduleOfChanges_ID bigint
);

-- Relation tables of configuration items, classification items and custom attributes (no domain
-- class). tbConfigurationItemRelation: tbConfigurationItem_ID is the parent,
-- tbRelatedConfigurationItem_ID the child.
CREATE TABLE tbConfigurationItemRelation (
    tbConfigurationItem_ID bigint,
    tbRelatedConfigurationItem_ID bigint,
    relationType integer
);

CREATE TABLE tbCaseAndConfigurationItemRelation (
    tbSupportCase_ID bigint,
    tbConfigurationItem_ID bigint
);

CREATE TABLE tbClassificationItemDescription (
    tbClassificationItem_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tbCustomAttributeTemplateDescription (
    tbCustomAttributeTemplate_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tbCustomAttributeGroupAndCustomAttributeTemplateRelation (
    tbCustomAttributeGroup_ID bigint,
    tbCustomAttributeTemplate_ID bigint,
    isMandatory boolean,
    displayOrder integer
);

-- The dynamic GUI types (DynamicGUITypes) with the schema their configurations are written in; the
-- library has no way to add them.
INSERT INTO tbDynamicGUIType (name, schemaType) VALUES
    ('Case.InfoPanel', 'Display'), ('Case.ASP', 'Display'), ('Case.Company', 'Display'),
    ('ServiceCall.ASP', 'Display'), ('ServiceCall.Company', 'Display'),
    ('CustomerCockpit.ASP', 'Display'), ('CustomerCockpit.Company', 'Display'),
    ('Case.ProblemDescription.Edit', 'Edit'), ('Company.Edit', 'Edit'), ('Customer.Edit', 'Edit'), ('User.Edit', 'Edit');

-- One internal (core) configuration per GUI type, of no mandator: the plainest document of its
-- schema, served where a type has no custom configuration.
INSERT INTO tbDynamicGUIConfiguration (xmlConfiguration, name, internal, tbDynamicGUIType_ID)
SELECT CASE schemaType WHEN 'Edit' THEN '<DynamicEditConfiguration xmlns="http://CalsaVel/EditSchema.xsd" customizeLayout="false" />'
                       ELSE '<DynamicDisplayConfiguration xmlns="http://CalsaVel/DisplaySchema.xsd" />' END,
       name, true, tbDynamicGUIType_ID
FROM tbDynamicGUIType;

-- Relation tables of users, roles and teams (no domain class): the roles of a user, the rights of
-- a role, the descriptions of a role, the teams of a user, and the substitutes of a user
-- (tbSubstituteUser_ID may log in as tbUser_ID).
CREATE TABLE tbUser_tbRole (
    tbUser_ID bigint,
    tbRole_ID bigint,
    PRIMARY KEY (tbUser_ID, tbRole_ID)
);

CREATE TABLE tbRole_tbRight (
    tbRole_ID bigint,
    tbRight_ID bigint,
    PRIMARY KEY (tbRole_ID, tbRight_ID)
);

CREATE TABLE tbRole_tbDescription (
    tbRole_ID bigint,
    tbDescription_ID bigint,
    PRIMARY KEY (tbRole_ID, tbDescription_ID)
);

CREATE TABLE tbUser_tbSupportTeam (
    tbUser_ID bigint,
    tbSupportTeam_ID bigint,
    PRIMARY KEY (tbUser_ID, tbSupportTeam_ID)
);

CREATE TABLE tbUser_tbSubstitute (
    tbUser_ID bigint,
    tbSubstituteUser_ID bigint,
    PRIMARY KEY (tbUser_ID, tbSubstituteUser_ID)
);

-- Relation tables of cases (no domain class). tbSupportCaseRelation: one row per link of two cases
-- (or a problem and an incident), caseRelation (CaseRelation) as seen from tbSupportCase_ID.
CREATE TABLE tbSupportCaseRelation (
    tbSupportCase_ID bigint,
    tbRelatedSupportCase_ID bigint,
    caseRelation integer
);

CREATE TABLE tbSupportCaseAndCaseType (
    tbSupportCase_ID bigint,
    tbCaseType_ID bigint
);

CREATE TABLE tbCaseAttachmentAndMessage (
    tbCaseAttachment_ID bigint,
    tbMessage_ID bigint
);

-- Relation tables of tasks, technicians and 8D reports (no domain class): a row links the two ids
-- it names; tbTaskAction holds the action names of a task, tbTechnicianZipCode the zip codes a
-- technician serves.
CREATE TABLE tbCaseAndTaskRelation (
    tbSupportCase_ID bigint,
    tbTask_ID bigint
);

CREATE TABLE tbTaskAction (
    tbTask_ID bigint,
    actionName text
);

CREATE TABLE tbTechnicianZipCode (
    tbUser_ID bigint,
    zipCode text
);

CREATE TABLE tbUser_tbTechnicianQualification (
    tbUser_ID bigint,
    tbTechnicianQualification_ID bigint
);

CREATE TABLE tbTechnicianQualification_tbDescription (
    tbTechnicianQualification_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tb8DReportTeamMember (
    tb8DReport_ID bigint,
    tbUser_ID bigint
);

CREATE TABLE tb8DReportAndConfigurationItemRelation (
    tb8DReport_ID bigint,
    tbConfigurationItem_ID bigint
);

-- Relation tables of priorities, support categories and support levels (no domain class): the
-- descriptions of a priority, a category and a level, the teams of a category and the custom
-- attribute groups of a category.
CREATE TABLE tbPriority_tbDescription (
    tbPriority_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tbSupportCategory_tbDescription (
    tbSupportCategory_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tbSupportLevel_tbDescription (
    tbSupportLevel_ID bigint,
    tbDescription_ID bigint
);

CREATE TABLE tbSupportCategory_tbSupportTeam (
    tbSupportCategory_ID bigint,
    tbSupportTeam_ID bigint
);

CREATE TABLE tbSupportCategory_tbCustomAttributeGroup (
    tbSupportCategory_ID bigint,
    tbCustomAttributeGroup_ID bigint
);
