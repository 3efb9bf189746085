/*
 * Wraps a QUASALIAClient with typed calls to remote methods under
 * /MainSystem/B3AFinance/Rpcs/B3Interface for credit applicants, contract batches, fund payments,
 * projects and repayment figures. The constructor reads SystemConfig and throws unless the service
 * is enabled and has a non-empty URI, then keeps one client for the instance. Methods that submit
 * data check required nullable fields locally and throw a plain Exception before any remote call.
 * Queries for value results ask for a nullable type and unwrap it with .Value, and the nested
 * classes describe the objects sent and received.
 */
using System;

namespace FendaVan.WebPluginFramework.QUASALIAClients
{
    public  class QWindClient
    {
        public QWindClient()
        {
            // Settings are read each time a client is built, so a disabled service or a blank
            // address fails at construction rather than on the first call.
            var systemConfig = new SystemConfig();
            if (!systemConfig.EnableQWindService.Value) {
                throw new Exception("未开启青风服务");
            }

            var uri = systemConfig.QWindServiceUri.Value;
            if (string.IsNullOrEmpty(uri)) {
                throw new Exception("未配置清风服务地址");
            }

            // Only a non-empty URI reaches this point; this code does not check whether it is a
            // well-formed address.
            this.quasaliaClient = new QUASALIAClient(uri, "qwindclient");
        }


        public void ApplyForCreditObject(_ApplyForCreditObject request)
        {
            // Only Project_ID is required locally, and the other applicant fields go out as they
            // are, null or not. RequestID is sent both as the first argument and inside the
            // request object.
            if(!request.Project_ID.HasValue) {
                throw new Exception("缺少Project_ID");
            }
            quasaliaClient.Call("/MainSystem/B3AFinance/Rpcs/B3Interface/RequestCreateCreditObject", request.RequestID, request);
        }

        public long QueryCreditObjectID(string requestID)
        {
            // Call returns long?, and .Value throws InvalidOperationException when the remote
            // reply is null, so callers get an exception rather than a zero ID.
            return this.quasaliaClient.Call<long?>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryCreditObjectID", requestID).Value;
        }

        public _CreditObject QueryCreditObject(long creditObjectID)
        {
            // Unlike the value-type queries, this returns the reply without a null check.
            return this.quasaliaClient.Call<_CreditObject>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryCreditObject", creditObjectID);
        }

        public long CreateContractBatch(_ContractBatch contractBatch)
        {
            // Project, credit object and sign time are the only fields checked. Code, breed, sale,
            // settle and repay data are not.
            if (!contractBatch.Project_ID.HasValue) {
                throw new Exception("缺少Project_ID");
            }
            if (!contractBatch.CreditObject_ID.HasValue) {
                throw new Exception("缺少CreditObject_ID");
            }
            if (!contractBatch.SignTime.HasValue) {
                throw new Exception("缺少SignTime");
            }

            return this.quasaliaClient.Call<long?>("/MainSystem/B3AFinance/Rpcs/B3Interface/CreateContractBatch", contractBatch).Value;
        }

        public  void RequestCreateFundPay(string requestID, _FundPay fundPay)
        {
            // Checks run in order and the first failure throws, so a request missing several
            // fields reports only the first gap.
            if (!fundPay.Project_ID.HasValue)
            {
                throw new Exception("缺少Project_ID");
            }
            if (!fundPay.CreditObject_ID.HasValue) {
                throw new Exception("贷款对象不能为空");
            }
            if (!fundPay.ContractBatch_ID.HasValue) {
                throw new Exception("契约批次不能为空");
            }
            if (!fundPay.PayMoney.HasValue) {
                throw new Exception("付款金额不能为空");
            }
            // PayMoney is known to have a value here, so 0 or -5 is rejected while 0.01 passes.
            if (fundPay.PayMoney <= 0) {
                throw new Exception("付款金额必须大于0");
            }
            // All four bill fields are required together, and BusinessMoney is not checked.
            if(string.IsNullOrEmpty(fundPay.BusinessBillTypeName) || !fundPay.BusinesseBillID.HasValue ||
                string.IsNullOrEmpty(fundPay.SourceBillTypeName) || !fundPay.SourceBillID.HasValue) {
                throw new Exception("业务单据和源单据信息都不能为空");
            }

            // The requestID travels apart from the fund payment object, which has no ID field of
            // its own.
            this.quasaliaClient.Call("/MainSystem/B3AFinance/Rpcs/B3Interface/RequestCreateFundPay", requestID, fundPay);
        }

        public bool QueryFundPaySuccess(string requestID)
        {
            // A null reply throws through .Value instead of being read as false.
            return this.quasaliaClient.Call<bool?>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryFundPaySuccess", requestID).Value;
        }

        public decimal QueryMaxFundPayMoney(long  contractBatchID)
        {
            // Same unwrapping: a null maximum throws rather than becoming 0.
            return this.quasaliaClient.Call<decimal?>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryMaxFundPayMoney", contractBatchID).Value;
        }

        public void FundPayMobileVerify(string requetID, string verifyCode)
        {
            // There is no local validation here, and both strings are passed straight through,
            // nulls included.
            this.quasaliaClient.Call("/MainSystem/B3AFinance/Rpcs/B3Interface/FundPayMobileVerify", requetID, verifyCode);
        }

        public void FundPayReSendVerifyCode(string requestID)
        {
            this.quasaliaClient.Call("/MainSystem/B3AFinance/Rpcs/B3Interface/FundPayReSendVerifyCode", requestID);
        }

        public _Project QueryProject(long projectID)
        {
            return this.quasaliaClient.Call<_Project>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryProject", projectID);
        }

        public _ContractBatch QueryContractBatch(long contractBatchID)
        {
            return this.quasaliaClient.Call<_ContractBatch>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryContractBatch", contractBatchID);
        }

        public _ContractBatchMoneyInfo QueryContractBatchMoneyInfo(long contractBatchID)
        {
            return this.quasaliaClient.Call<_ContractBatchMoneyInfo>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryContractBatchMoneyInfo", contractBatchID);
        }

        /// <summary>
        /// 青风目前没有公开还款计划相关查询的地方
        /// 现时能查询到总.本.息.罚等还款应还金额
        /// 因暂时没有公开的还款计划查询，此数据仅具备参考性
        /// </summary>
        public _RepayQueryResult QueryRepayInfo(long contractBatchID)
        {
            return this.quasaliaClient.Call<_RepayQueryResult>("/MainSystem/B3AFinance/Rpcs/B3Interface/QueryRepayInfo", contractBatchID);
        }

        /// <summary>
        /// Set only in the constructor, so every call on this instance goes to the same service
        /// address.
        /// </summary>
        private QUASALIAClient quasaliaClient;

        public class _ApplyForCreditObject
        {
            public string RequestID { get; set; }
            public long? Project_ID { get; set; }

            public string Name { get; set; }

            public string Gender { get; set; }

            public DateTime? BirthDay { get; set; }

            public string IDCard { get; set; }

            public string ResidenceAddress { get; set; }

            public string ResidenceOwnership { get; set; }

            public string FarmAddress { get; set; }

            public int? FarmSize { get; set; }

            public string FarmOwnership { get; set; }

            public string FarmAddressGPS { get; set; }
            public string Contact { get; set; }
        }

        /// <summary>
        /// Reply shape for QueryCreditObject; ID and Project_ID are non-nullable, unlike in the
        /// request classes.
        /// </summary>
        public class _CreditObject
        {
            public long ID { get; set; }
            public string Name { get; set; }
            public decimal? CreditLineEach { get; set; }
            public long Project_ID { get; set; }
            public string Gender { get; set; }
            public int? FarmSize { get; set; }
            public string Contact { get; set; }
        }

        /// <summary>
        /// Serves as both the input of CreateContractBatch and the reply of QueryContractBatch, and
        /// carries no ID of its own.
        /// </summary>
        public class _ContractBatch
        {
            public long? Project_ID { get; set; }
            public string Code { get; set; }
            public long? CreditObject_ID { get; set; }
            public DateTime? SignTime { get; set; }
            public DateTime? SaleDate { get; set; }
            public string BreedName { get; set; }
            public int? BreedNumber { get; set; }
            public DateTime? SettleDate { get; set; }
            public DateTime? RepayDate { get; set; }
        }

        /// <summary>
        /// Nullable members let the checks in RequestCreateFundPay tell an unset value apart from
        /// zero: a null PayMoney gets the "cannot be empty" message, while a PayMoney of 0 gets the
        /// "must be greater than 0" one.
        /// </summary>
        public class _FundPay
        {
            public long? Project_ID { get; set; }
            public long? CreditObject_ID { get; set; }
            public long? ContractBatch_ID { get; set; }
            public string SourceBillTypeName { get; set; }
            public long? SourceBillID { get; set; }
            public string BusinessBillTypeName { get; set; }
            public long? BusinesseBillID { get; set; }
            public decimal? BusinessMoney { get; set; }
            public decimal? PayMoney { get; set; }
        }

        public class _Project
        {
            public long ID { get; set; }
            public string Name { get; set; }
            public decimal? MValue { get; set; }
            public decimal? CoverageRate { get; set; }
            public decimal? DepositLineEach { get; set; }
        }

        /// <summary>
        /// Shares MValue, CoverageRate and DepositLineEach with _Project and adds BreedNumber and
        /// CreditLineEach.
        /// </summary>
        public class _ContractBatchMoneyInfo
        {
            public decimal? MValue { get; set; }
            public decimal? CoverageRate { get; set; }
            public decimal? DepositLineEach { get; set; }
            public int? BreedNumber { get; set; }
            public decimal? CreditLineEach { get; set; }
        }

        public class _RepayQueryResult
        {
            public decimal totalAmount { get; set; }
            public decimal capitalAmount { get; set; }
            public decimal interestAmount { get; set; }
            public decimal fineAmount { get; set; }
        }
    }
}
